/*
 * A rule for enabling a bundle: an action, a rule type, and a stat key with an untyped stat value.
 * All four are set once in the constructor and are read-only from outside.
 */
namespace BrataRen.MergeDragons
{
  public class BundleEnableConfig
  {
    public BundleEnableConfig(BundleEnableAction i_enableAction, BundleEnableRuleType i_enableRule, string i_statKey,
        object i_statValue)
    {
      EnableAction = i_enableAction;
      EnableRuleType = i_enableRule;
      StatKey = i_statKey;
      StatValue = i_statValue;
    }


    public BundleEnableAction EnableAction
    {
      get;
      private set;
    }


    public BundleEnableRuleType EnableRuleType
    {
      get;
      private set;
    }


    public string StatKey
    {
      get;
      private set;
    }

    public object StatValue
    {
      get;
      private set;
    }
  }
}
