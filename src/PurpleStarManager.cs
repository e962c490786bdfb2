/*
 * Decides on each call whether a purple star may be created. The answer is always no in child mode
 * or in event or challenge areas. Otherwise a chance is picked by the A/B test setting and passed
 * to Globals.Chance.
 */
using BrataRen.MergeDragons;

public static class PurpleStarManager
{
    private const float K_CHANCE_OF_DRAGON_STAR = 0.05f;

    private const float K_FLAT_CHANCE_LOW  = 0.01f;
    private const float K_FLAT_CHANCE_MID  = 0.025f;
    private const float K_FLAT_CHANCE_HIGH = 0.1f;

    private static float[] K_CHALICE_BASED_LOW  = new float[] {0.007f, 0.014f, 0.021f, 0.028f, 0.035f, 0.042f, 0.05f};
    private static float[] K_CHALICE_BASED_MID  = new float[] {0.014f, 0.028f, 0.0425f, 0.056f, 0.07f, 0.085f, 0.1f};
    private static float[] K_CHALICE_BASED_HIGH = new float[] {0.03f, 0.06f, 0.09f, 0.12f, 0.15f, 0.18f, 0.21f};

    public static bool CanCreatePurpleStar()
    {
        if((Game.ChildModeOn == true))
        {
            return false;
        }
        if((Game.InAnEventArea == true || Game.InAChallengeArea == true))
        {
            return false;
        }

        // Clamps into the seven-entry tables: an energy cost of 3 gives index 2, 0 gives 0, and 10
        // gives 6.
        int energyCost = UnityEngine.Mathf.Clamp(Game.Instance.CurrentLevel.Data.EnergyCost - 1, 0, 6);

        // Cases 1 to 3 use flat chances, while 4 to 6 look up the tables by energy cost; case 5
        // with an energy cost of 3 uses 0.0425. Case 0 and any unknown value use 0.05.
        switch(MergeDragonsAppConfig.PURPLE_STARS_AB_TEST)
        {
            case 0:
				return Globals.Chance(K_CHANCE_OF_DRAGON_STAR);
            case 1:
				return Globals.Chance(K_FLAT_CHANCE_LOW);
            case 2:
				return Globals.Chance(K_FLAT_CHANCE_MID);
            case 3:
				return Globals.Chance(K_FLAT_CHANCE_HIGH);
            case 4:
				return Globals.Chance(K_CHALICE_BASED_LOW[energyCost]);
            case 5:
				return Globals.Chance(K_CHALICE_BASED_MID[energyCost]);
            case 6:
				return Globals.Chance(K_CHALICE_BASED_HIGH[energyCost]);
            default:
				return Globals.Chance(K_CHANCE_OF_DRAGON_STAR);
        }
    }
}
