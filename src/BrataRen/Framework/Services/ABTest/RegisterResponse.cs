/*
 * Register reply holding the parsed test instance. The field has no JSON name attribute, and the
 * adapter fills it after parsing the body separately.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class RegisterResponse : BaseResponse
    {
        public RegisterResponse(ABTestInstanceData i_testData)
        {
            this.TestData = i_testData;
        }

        public RegisterResponse()
        {

        }
        
        #region FIELDS

        public ABTestInstanceData TestData;
        #endregion //FIELDS
    }
}
