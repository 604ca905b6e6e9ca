using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using solritra.lib.common.library.output;

namespace solritra.lib.common.library
{
    /// <summary>
    /// Client of the remote signing service: the settings of the configured service and the
    /// signed-in user.
    /// </summary>
    public class ApiStore
    {
        public objSettingApi _objSettingApi;
        public objInformation _objInformation;

        public ApiStore(objSettingApi objSettingApi, objInformation objInformation)
        {
            _objSettingApi = objSettingApi;
            _objInformation = objInformation;
        }

        /// <summary>
        /// Signs each hex hash with the user's key on the service and returns the base64
        /// signatures in the same order. An error answer throws with the service's message.
        /// </summary>
        public List<string> _signHash(objSettingApi objSettingApi, objInformation objInformation, List<string> listHash)
        {
            string message = "";
            string body = JsonConvert.SerializeObject(new { device_id = objInformation.device_id, hashes = listHash });
            byte[] response = vAPI.CallTsa(objSettingApi, "api/v2/cert/sign-hash", Utils.StringToByteArray(body), ref message, "POST");
            if (response == null)
            {
                throw new Exception(message);
            }
            SignHash signHash = JsonConvert.DeserializeObject<SignHash>(Utils.ByteArrayToString(response));
            if (signHash == null || signHash.responseCode != 0 || signHash.signatureValues == null)
            {
                throw new Exception(signHash == null ? "Empty answer" : signHash.responseMessage);
            }
            return new List<string>(signHash.signatureValues);
        }
    }
}
