/// <summary>
/// One row of the egg-nest-chest map: the egg, the chest it becomes and the vault of its nest.
/// A row with an empty "Egg Chest" or "Nest Vault" cell, or one that says NULL, has no chest or
/// no vault.
/// </summary>
public class EggNestChestSet
{
	private const string k_ColumnEggChest = "Egg Chest";
	private const string k_ColumnNestVault = "Nest Vault";
	private const string k_NullMark = "NULL";

	public string EggPrefabName;
	public string EggChestPrefabName;
	public string NestVaultPrefabName;

	public EggNestChestSet(string eggPrefabName, ExcelRow row)
	{
		EggPrefabName = eggPrefabName;
		EggChestPrefabName = (string)row[k_ColumnEggChest];
		NestVaultPrefabName = (string)row[k_ColumnNestVault];
	}

	public bool NullChest { get { return IsNull(EggChestPrefabName); } }
	public bool NullVault { get { return IsNull(NestVaultPrefabName); } }

	private static bool IsNull(string prefabName)
	{
		return prefabName == string.Empty || prefabName.ToUpper() == k_NullMark;
	}
}
