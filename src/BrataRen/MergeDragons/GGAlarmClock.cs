/*
 * Holds one alarm clock offer: its ids, prefab name and three integer settings, all copied from
 * the constructor arguments. The constructor does not set attachedDrawnObjectGuid, so it starts as
 * null.
 */
namespace BrataRen.MergeDragons
{
    public class GGAlarmClock
    {
        public string id, iapId, prefabName;
        public int sleepReduction, timeout, discount;
        public string attachedDrawnObjectGuid;

        public GGAlarmClock(string id, string iapId, string prefabName, int sleepReduction, int timeout, int discount)
        {
            this.id = id;
            this.iapId = iapId;
            this.prefabName = prefabName;
            this.sleepReduction = sleepReduction;
            this.timeout = timeout;
            this.discount = discount;
        }
    }
}
