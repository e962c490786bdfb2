/*
 * Holds one bundle entry, made of an ID, a BundleItemType and an amount, which are set by the
 * constructor and are read-only after that.
 */
namespace BrataRen.MergeDragons
{
  public class BundleItem
  {
    public string BundleItemID { get; private set; }
    public BundleItemType Type { get; private set; }
    public int Amount { get; private set; }

    public BundleItem() { }

    public BundleItem(string i_bundleItemID, BundleItemType i_type, int i_amount = 0)
    {
      BundleItemID = i_bundleItemID;
      Type = i_type;
      Amount = i_amount;
    }
  }
}
