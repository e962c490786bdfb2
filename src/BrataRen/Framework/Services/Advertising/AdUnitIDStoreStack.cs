/*
 * Indexes ad unit entries two ways: per-device dictionaries keyed by info id for direct lookups,
 * and an insertion-ordered list for scans and full listings. Add writes to both structures and
 * Clear empties both, which keeps them in step.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdUnitIDStoreStack
    {
        private Dictionary<AdDeviceType, Dictionary<string, AdUnitInfo>> stack;
        private List<AdUnitInfo> stackList;

        public AdUnitIDStoreStack()
        {
            stack = new Dictionary<AdDeviceType, Dictionary<string, AdUnitInfo>>();
            stackList = new List<AdUnitInfo>();
        }

        public void Add(AdUnitInfo info)
        {
            if (stack.ContainsKey(info.deviceType))
            {
                // Dictionary.Add throws on a repeated info id for the same device before the list
                // is touched, so both structures stay consistent.
                stack[info.deviceType].Add(info.infoId, info);
            }
            else
            {
                stack.Add(info.deviceType, new Dictionary<string, AdUnitInfo> { { info.infoId, info } });
            }

            stackList.Add(info);
        }

        public bool IsEmpty()
        {
            return stackList.Count == 0;
        }

        public bool Exists(AdDeviceType deviceType, string infoId)
        {
            return stack.ContainsKey(deviceType) && stack[deviceType].ContainsKey(infoId);
        }

        public string GetAdUnitId(AdDeviceType deviceType, string infoId)
        {
            return Exists(deviceType, infoId) ? stack[deviceType][infoId].adUnitId : null;
        }

        public AdUnitInfo GetAdUnitInfo(AdDeviceType deviceType, string infoId)
        {
            return Exists(deviceType, infoId) ? stack[deviceType][infoId] : null;
        }

        /// <summary>
        /// Scans the list and returns the first entry in insertion order whose ad unit id matches,
        /// or null if none does.
        /// </summary>
        public AdUnitInfo GetAdUnitInfoByAdUnitId(string adUnitId)
        {
            AdUnitInfo output = null;

            int count = stackList.Count;
            for (int i = 0; i < count; i++)
            {
                if(stackList[i].adUnitId == adUnitId)
                {
                    output = stackList[i];
                    break;
                }
            }

            return output;
        }

        public List<AdUnitInfo> GetAllAdUnitInfo()
        {
            // Hands out the internal list itself, so callers see later Add and Clear calls, and
            // any edits they make change the store.
            return stackList;
        }

        public void Clear()
        {
            stack.Clear();
            stackList.Clear();
        }
    }
}
