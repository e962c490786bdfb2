/*
 * Describes each rarity tier with a localized name and label colors, and compares tiers by the
 * integer value of their RarityID. The static Rarities table builds one entry per tier, and
 * FormatRarityLabel applies a tier's colors, and optionally its text, to a UILabel.
 */
using UnityEngine;
using I2.Loc;

// Keeps track of rarity states
public class Rarity {

	public static Color Color_RareGray = new Color(221f/255f, 221f/255f, 221f/255f, 1.0f); // #DDDDDDFF;
	public static Color Color_RareGreen = new Color(124f/255f, 1.0f, 190f/255f, 1.0f); // #7CFFBEFF;
	public static Color Color_RareBlue = new Color(0.09f, 0f, 1.0f, 1.0f);
	public static Color Color_RareOrange = new Color(1.0f, 0.473f, 0f, 1.0f);
	public static Color Color_RareYellow = new Color(1.0f, 0.89f, 0f, 1.0f);
	public static Color Color_RarePink = new Color(1.0f, 0.375f, 0.79f, 1.0f);
	
	/// <summary>
	/// Semi-transparent shadow colors; in the Rarities table only Rare uses the white one, every
	/// other tier the black one.
	/// </summary>
	public static Color Color_RareWhiteBG = new Color(220f/255f, 220f/255f, 220f/255f, 0.557f);
	public static Color Color_RareBlackBG = new Color(0f/255f, 0f/255f, 0f/255f, 0.554f);

	
	// data
	public RarityID Rareness;
	public string Name;
	public Color TextColor;
	public Color TextShadowColor;
	
	public Rarity(RarityID id, string name, Color textColor, Color textShadowColor) {
		Rareness = id;
		Name = name;
		TextColor = textColor;
		TextShadowColor = textShadowColor;
	}
	
	public void FormatRarityLabel(UILabel label) {
		label.color = TextColor;
		label.effectColor = TextShadowColor;
	}
	
	/// <summary>
	/// Sets the text, then delegates to the one-argument overload for the colors.
	/// </summary>
	public void FormatRarityLabel(UILabel label, string text) {
		label.text = text;
		this.FormatRarityLabel(label);
	}
	
	
	/// <summary>
	/// Ordering follows the RarityID integer values, so Common &lt; Mythical holds only while
	/// Common's enum value is lower; every operator reads Rareness from both sides, so a null
	/// operand throws.
	/// </summary>
	public static bool operator> (Rarity r1, Rarity r2) {
		return ((int) r1.Rareness > (int) r2.Rareness);
	}
	public static bool operator< (Rarity r1, Rarity r2) {
		return ((int) r1.Rareness < (int) r2.Rareness);
	}
	public static bool operator>= (Rarity r1, Rarity r2) {
		return ((int) r1.Rareness >= (int) r2.Rareness);
	}
	public static bool operator<= (Rarity r1, Rarity r2) {
		return ((int) r1.Rareness <= (int) r2.Rareness);
	}
	/// <summary>
	/// Equality is by tier only, so two separate Rarity objects with the same RarityID compare
	/// equal.
	/// </summary>
	public static bool operator== (Rarity r1, Rarity r2) {
		return (r1.Rareness == r2.Rareness);
	}
	public static bool operator!= (Rarity r1, Rarity r2) {
		return (r1.Rareness != r2.Rareness);
	}
	/// <summary>
	/// Casting to object before the null test bypasses the overloaded == above, which would
	/// dereference null; any argument that is not a Rarity gives false.
	/// </summary>
	public override bool Equals (object r2)
	{
		if((object)(r2 as Rarity) == null)
			return false;
		return (r2 as Rarity) == this;
	}
	
	//-----------------//
	// Static methods 	//
	//-----------------//
	public static UberDictionary<RarityID,Rarity> Rarities = new UberDictionary<RarityID, Rarity>("Rarities", "Rarity.cs") {
		{RarityID.Common, new Rarity(RarityID.Common,   ScriptLocalization.Script.Rarity_Common,   Color_RareGray,   Color_RareBlackBG)},
		{RarityID.Uncommon, new Rarity(RarityID.Uncommon, ScriptLocalization.Script.Rarity_Uncommon, Color_RareGreen,  Color_RareBlackBG)},
		{RarityID.Rare, new Rarity(RarityID.Rare,     ScriptLocalization.Script.Rarity_Rare,     Color_RareBlue,   Color_RareWhiteBG)},
		{RarityID.Epic, new Rarity(RarityID.Epic,     ScriptLocalization.Script.Rarity_Epic,     Color_RareOrange, Color_RareBlackBG)},
		{RarityID.Legendary, new Rarity(RarityID.Legendary,    ScriptLocalization.Script.Rarity_Legendary,   Color_RareYellow, Color_RareBlackBG)},
		{RarityID.Mythical, new Rarity(RarityID.Mythical,     ScriptLocalization.Script.Rarity_Mythical,    Color_RarePink,   Color_RareBlackBG)}
	};
	
} // class Rarity
