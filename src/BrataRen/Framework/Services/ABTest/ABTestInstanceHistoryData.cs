/*
 * Record of one A/B test membership, from registration to leaving, with every value stored as a
 * string. It has three constructors: an empty one, one that takes all eight fields in order, and
 * one that copies the registration fields from a live test instance and adds the leave values.
 * Clone rebuilds a copy through the eight-argument constructor.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class ABTestInstanceHistoryData
    {
        public ABTestInstanceHistoryData()
        {
        }

        public ABTestInstanceHistoryData(
            string i_testKey,
            string i_variantKey,
            string i_registerTimestamp,
            string i_registerAppVersion,
            string i_registerBuildNumber,
            string i_leaveTimestamp,
            string i_leaveAppVersion,
            string i_leaveBuildNumber
        )
        {
            this.TestKey = i_testKey;
            this.VariantKey = i_variantKey;
            this.RegisterTimestamp = i_registerTimestamp;
            this.RegisterAppVersion = i_registerAppVersion;
            this.RegisterBuildNumber = i_registerBuildNumber;
            this.LeaveTimestamp = i_leaveTimestamp;
            this.LeaveAppVersion = i_leaveAppVersion;
            this.LeaveBuildNumber = i_leaveBuildNumber;
        }

        
        /// <summary>
        /// Registration fields come from the instance; only the leave timestamp, version and build
        /// are taken from the arguments.
        /// </summary>
        public ABTestInstanceHistoryData(ABTestInstanceData i_testInstance, string i_leaveTimstamp, string i_leaveAppVersion, string i_leaveBuildNumber)
        {
            // If the instance is null, every field stays null, including the leave values that
            // were passed in.
            if(i_testInstance != null)
            {
                this.TestKey = i_testInstance.TestKey;
                this.VariantKey = i_testInstance.VariantKey;
                this.RegisterTimestamp = i_testInstance.RegisterTimestamp;
                this.RegisterAppVersion = i_testInstance.RegisterAppVersion;
                this.RegisterBuildNumber = i_testInstance.RegisterBuildNumber;
                this.LeaveTimestamp = i_leaveTimstamp;
                this.LeaveAppVersion = i_leaveAppVersion;
                this.LeaveBuildNumber = i_leaveBuildNumber;
            }
        }

        public ABTestInstanceHistoryData Clone()
        {
            // The arguments must follow the constructor's parameter order. Swapping two of them
            // would silently exchange fields in the copy, because every one is a string.
            return new ABTestInstanceHistoryData(
                    TestKey,
                    VariantKey  ,        
                    RegisterTimestamp,  
                    RegisterAppVersion, 
                    RegisterBuildNumber,
                    LeaveTimestamp,     
                    LeaveAppVersion,    
                    LeaveBuildNumber
                );
        }

        #region FIELDS

        public string TestKey;
        public string VariantKey;
        public string RegisterTimestamp;
        public string RegisterAppVersion;
        public string RegisterBuildNumber;
        public string LeaveTimestamp;
        public string LeaveAppVersion;
        public string LeaveBuildNumber;
        #endregion //FIELDS
    }
}
