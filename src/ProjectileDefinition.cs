/*
 * Loads projectile definitions from the "Projectiles" tab into the static Definitions dictionary,
 * keyed by projectile ID, and serves them through TryGetDef. The constructor reads the fixed
 * stats, turns a fire time plus a deviation into a range, and checks the multishot settings. It
 * then resolves four optional sound cells through the audio manager. Each sound cell fills either
 * a single clip or a bundle array, depending on whether its text contains "Bundle", so for each
 * sound at most one of the pair is set.
 */
using System;
using UnityEngine;

public class ProjectileDefinition
{
    private const string k_DataResourceFileName = "_Data_Projectiles";
    private const string k_TabName = "Projectiles";

    public static UberDictionary<String, ProjectileDefinition> Definitions = new UberDictionary<String, ProjectileDefinition>("Definitions", "ProjectileDefinition.cs");

    public string ID;
    public string PrefabName;
    public int BulletsPerShot = 1;
    public string HitParticleEffectPrefabName;
    public float MoveSpeed;
    public float SecondsToReload;
    public RangeF SecondsToFireRange;
    public float MultishotDelay;
    public float DamagePerHit;
    public AudioClip SFX_Chamber;
    public AudioClip[] SFX_Bundle_Chamber;
    public AudioClip SFX_InChamberLoop;
    public AudioClip[] SFX_Bundle_InChamberLoop;
    public AudioClip SFX_Shoot;
    public AudioClip[] SFX_Bundle_Shoot;
    public AudioClip SFX_HitTarget;
    public AudioClip[] SFX_Bundle_HitTarget;

    public ProjectileDefinition(ExcelRow row)
    {
        ID = (string)row["Projectile ID"];
        PrefabName = (string)row["Prefab"];
        MoveSpeed = (float)row["Move Speed"];
        SecondsToReload = (float)row["Reload Seconds"];
        DamagePerHit = (float)row["Damage per Hit"];
        HitParticleEffectPrefabName = (string)row["Hit Effect Prefab"];

        float seconds = (float)row["Seconds to Fire"];
        float deviation = (float)row["Seconds to Fire Deviation"];
        // The sheet gives a centre and a spread, stored as a symmetric range: 2 seconds with a
        // deviation of 0.5 becomes 1.5 to 2.5.
        SecondsToFireRange = new RangeF(seconds - deviation, seconds + deviation);

        BulletsPerShot = (int)row["Bullets per Shot"];
        // The delay only matters with more than one bullet, so the column is read only then. A
        // missing value reports an error, but MultishotDelay stays 0 and the definition is still
        // built.
        if (BulletsPerShot > 1)
        {
            if (row["Multishot Delay"].HasValue)
            {
                MultishotDelay = (float)row["Multishot Delay"];
            }
            else
            {
                GuiManager.ErrorMessage("Projectile Definition has multiple bullets per shot, but no multishot delay is defined: " + ID);
            }
        }

        // lookup SFX from audio manager
        if (row["SFX - Chamber"].HasValue)
        {
            string varName = (string)row["SFX - Chamber"];

            // The variable name decides the lookup. A name containing "Bundle" goes to the bundle
            // lookup and leaves SFX_Chamber null; any other name goes to the single-clip lookup.
            if(varName.Contains("Bundle"))
            {
                SFX_Bundle_Chamber = Singleton<AudioManager>.Instance.GetBundleByVariableName(varName);
            }
            else
            {
                SFX_Chamber = Singleton<AudioManager>.Instance.GetClipByVariableName(varName);
            }
        }
        if (row["SFX - Loop"].HasValue)
        {
            string varName = (string)row["SFX - Loop"];

            if (varName.Contains("Bundle"))
            {
                SFX_Bundle_InChamberLoop = Singleton<AudioManager>.Instance.GetBundleByVariableName(varName);
            }
            else
            {
                SFX_InChamberLoop = Singleton<AudioManager>.Instance.GetClipByVariableName(varName);
            }
        }
        if (row["SFX - Shoot"].HasValue)
        {
            string varName = (string)row["SFX - Shoot"];

            if (varName.Contains("Bundle"))
            {
                SFX_Bundle_Shoot = Singleton<AudioManager>.Instance.GetBundleByVariableName(varName);
            }
            else
            {
                SFX_Shoot = Singleton<AudioManager>.Instance.GetClipByVariableName(varName);
            }
        }
        if (row["SFX - Hit"].HasValue)
        {
            string varName = (string)row["SFX - Hit"];

            if (varName.Contains("Bundle"))
            {
                SFX_Bundle_HitTarget = Singleton<AudioManager>.Instance.GetBundleByVariableName(varName);
            }
            else
            {
                SFX_HitTarget = Singleton<AudioManager>.Instance.GetClipByVariableName(varName);
            }
        }
    }

    public bool HasMultishot
    {
        // This uses the same test the constructor uses to decide whether to read the multishot
        // delay.
        get { return BulletsPerShot > 1; }
    }

    public static void LoadProjectileDefinitions()
    {
        ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);

        ProjectileDefinition def = null;

        foreach (ExcelRow row in database.Rows)
        {
            // Rows with a blank ID are skipped before construction, since the ID becomes the
            // dictionary key.
            if (row["Projectile ID"].String() == string.Empty) continue;

            def = new ProjectileDefinition(row);

            Definitions.Add(def.ID, def);
        }
    }

    public static ProjectileDefinition TryGetDef(string id)
    {
        // An empty ID returns null silently, and an unknown non-empty ID also returns null but
        // reports an error, so callers must handle null in both cases.
        if (id == string.Empty) return null;

        if (!Definitions.ContainsKey(id))
        {
            GuiManager.ErrorMessage("Could not find projectile definition with ID: " + id);
            return null;
        }

        return Definitions[id];
    }
}
