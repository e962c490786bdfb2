/*
 * Pairs a user's current test instance with their past instance records.
 */
using System.Collections.Generic;


namespace BrataRen.Framework.Services.ABTest
{
    internal class ABTestUserData
    {
        public ABTestInstanceData currentInstance;
        public List<ABTestInstanceHistoryData> historyData;
    }
}
