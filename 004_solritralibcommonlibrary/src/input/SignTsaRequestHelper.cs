/*
 * Turns request JSON into a SignTsaRequest: the outer JSON fills token_data and time_stamp_query,
 * token_data is decrypted with CryptoInternal.DecryptString, and the decrypted text is parsed as a
 * JSON object whose user_name, access_token and expired_date overwrite the matching properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using solritra.lib.common.crypto;
using System;
using System.IO;

namespace solritra.lib.common.library.input
{
    public class SignTsaRequestHelper
    {
        public static SignTsaRequest initSignTsaRequestFromJson(string json)
        {
            try
            {
                var result = JsonConvert.DeserializeObject<SignTsaRequest>(json);
                var token_data = CryptoInternal.DecryptString(result.token_data);
                JObject JObjToken;
                try
                {
                    var reader = new JsonTextReader(new StringReader(token_data));
                    // Keeps date-like strings as raw text, so expired_date returns exactly what
                    // the token held rather than a DateTime converted back to a string.
                    reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                    JObjToken = JObject.Load(reader);
                }
                catch
                {
                    JObjToken = JObject.Parse(token_data);
                }
                result.user_name = Publib._getValueToString(JObjToken["user_name"]);
                result.access_token = Publib._getValueToString(JObjToken["access_token"]);
                result.expired_date = JObjToken["expired_date"].Value<string>();
                return result;
            }
            catch (Exception)
            {
                // Any failure, from bad outer JSON through decryption to parsing, yields an empty
                // request with every property null, so callers detect failure by null fields.
                return new SignTsaRequest();
            }
        }
    }
}
