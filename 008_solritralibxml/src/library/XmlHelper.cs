/*
 * Two-step remote XML signing. generateHashXml_SOLRITRA takes the request's XML files and builds
 * each pre-signature document with XmlProfile. It returns the hash computed with Algorithm.SHA256
 * and stores the intermediate document, id type, XAdES id, name and extension in the user's folder
 * under file_id. appendSignatureXml_SOLRITRA takes signatures made over those hashes, reloads each
 * stored entry, rebuilds an XmlProfile from it, inserts the signature, returns the signed content
 * and then deletes the stored entry. Per-file failures go into lstError while the remaining files
 * carry on, and IsInsideDataFolder keeps the user folder under the data root.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using solritra.lib.common;
using solritra.lib.common.library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace solritra.lib.xml.library
{
    /// <summary>
    /// Ký số theo chuẩn XML - XAdES
    /// </summary>

    public class XmlHelper
    {
        /// <summary>
        /// Hàm ký hash file xml theo nội dung ký
        /// </summary>
        /// <param name="signRequest">Tham số đầu vào theo định dạng cấu trúc</param>
        public static async Task<string> generateHashXml_SOLRITRA(SignRequest signRequest,bool isLoggedIn=false, List<objFile> lstError = null)
        {
            string result = "";
            try
            {
                // Without a list supplied by the caller, per-file errors go into a local list that
                // the caller never sees; pass a list in to collect them.
                if (lstError == null)
                {
                    lstError = new List<objFile>();
                }
                // Callers that have already authenticated skip this step; a non-empty string from
                // checkLogin is an error response and is returned unchanged.
                if (!isLoggedIn)
                {
                    var isCheckLogin = await Helper.checkLogin( JsonConvert.SerializeObject(new { user_name = signRequest.user_name, is_use_request_login = signRequest.is_use_request_login, auth_data = signRequest.auth_data }));
                    if (!String.IsNullOrEmpty(isCheckLogin)) return isCheckLogin;
                }
              
                // Only entries whose extension is "xml", in any letter case, are hashed; all other
                // entries are dropped without an error.
                List<JToken> files = signRequest.files.Where(f => Publib._getValueToString(f["extension"]).Equals("xml", StringComparison.OrdinalIgnoreCase)).ToList();
                if (files == null || files.Count == 0)
                {
                    return ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, "Không tìm thấy file để ký số", "error");
                }
               
                List<objFile> lstFile = new List<objFile>();
                // Each user's working files live in a folder named after user_name under the data
                // root.
                string pathFileHash = Publib.PathFileDataFiles + signRequest.user_name + "\\";
                // user_name comes straight from the request, so a value such as "..\x" could
                // resolve outside the root; with root C:\data\ it becomes C:\x\ and is refused.
                if (!IsInsideDataFolder(pathFileHash))
                {
                    return ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, "Tên người dùng không hợp lệ", "error");
                }
                if (!Directory.Exists(pathFileHash))
                {
                    Directory.CreateDirectory(pathFileHash);
                }
                
                foreach (JToken file in files)
                {                    
                    // Files that fail validation are not hashed; only files that pass reach the
                    // try block.
                    if (Helper.ValidateFileInfo(file,signRequest.user_name,lstError))
                    {
                        try
                        {
                            string file_id = Publib._getValueToString(file["file_id"]);
                            string file_name = Publib._getValueToString(file["file_name"]);
                            string extension = Publib._getValueToString(file["extension"]);
                            // content_file holds the original XML bytes in Base64.
                            byte[] dataCtentFile = Utils.ParseBase64String(Publib._getValueToString(file["content_file"]));
                            // properties holds the signature options as JSON text, which are
                            // copied into a new InforSignature.
                            InforSignature options = new InforSignature(JsonConvert.DeserializeObject<InforSignature>(Publib._getValueToString(file["properties"])));
                            XmlProfile objXml = new XmlProfile(Algorithm.SHA256, options);
                            // Only the single certificate from the request is used.
                            objXml.InitCerts(new List<string>() { signRequest.certificate });                           
                            // One input document goes in, so index 0 of the returned hash list and
                            // of tempDataList both belong to this file.
                            string datahash = objXml.CreateHashFile(new List<byte[]>() { dataCtentFile })[0];
                            // The intermediate document is stored as UTF-8 text and turned back
                            // into bytes with UTF-8 in appendSignatureXml_SOLRITRA, so both sides
                            // must keep the same encoding.
                            Dictionary<string, string> dicFileContent = new Dictionary<string, string>()
                            {
                                {"hash", datahash}, {"content_file_temp", Encoding.UTF8.GetString(objXml.tempDataList[0])}, { "file_name", file_name }, { "idType", objXml.idType[0] }, { "xadesId", objXml.xadesId }, { "extension", extension }
                            };                           
                            // Saved under file_id in the user's folder, where
                            // appendSignatureXml_SOLRITRA looks for it.
                            Helper.UpdateJsonFile(pathFileHash, file_id, dicFileContent);
                            // option_xml_form goes back to the caller but is not in the stored
                            // data; appendSignatureXml_SOLRITRA reads it from its own request, so
                            // the caller must send it back.
                            lstFile.Add(new objFile() { file_id = file_id, extension = extension, hash = datahash, file_name = file_name, option_xml_form =options.option_xml_form });
                        }
                        catch (Exception ex)
                        {
                            // An exception for one file is recorded with that file's id and name,
                            // and the loop moves on to the next file.
                            Helper.addFileError(new objFile() { file_id = Publib._getValueToString(file["file_id"]), file_name = Publib._getValueToString(file["file_name"]) }, ex.ToString(), signRequest.user_name, lstError);
                        }
                    }
                  
                }
                // Success needs at least one hashed file; when every file failed or was skipped,
                // the reply is a generic error and the details are only in lstError.
                if (lstFile.Count>0)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>()
                    {
                    { "hash" , lstFile}
                    };
                    result = ResponseHelper.CreateSuccessResponse(MaTrangThai.ThanhCong, "", data);
                }
                else
                {
                    result = ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, "Lỗi hash file", "error");
                }              
            }
            catch (Exception ex)
            {
                // Unexpected failures return the full exception text in the error response.
                result = ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, ex.ToString(), "error");
            }
            return result;
        }

        /// <summary>
        /// Hàm gắn chữ ký số và nội dung file đã ký
        /// </summary>
        /// <param name="signRequest">Tham số đầu vào theo dịnh dạng cấu trúc</param>
        public static async Task<string> appendSignatureXml_SOLRITRA(SignRequest signRequest, bool isLoggedIn = false, List<objFile> lstError = null)
        {
            string result = "";
            List<string> fileIds = new List<string>();
            try
            {
                if (lstError == null)
                {
                    lstError = new List<objFile>();
                }
                if (!isLoggedIn)
                {
                    var isCheckLogin = await Helper.checkLogin(JsonConvert.SerializeObject(new { user_name = signRequest.user_name, is_use_request_login = signRequest.is_use_request_login, auth_data = signRequest.auth_data }));
                    if (isCheckLogin != "")
                    {
                        result = isCheckLogin;
                        return result;
                    }
                }
                   
                // Each requested id is matched to working data saved by generateHashXml_SOLRITRA.
                // The signature value is read from that saved data.
                List<objFile> files = signRequest.listFile;
                // Ids are taken in request order; with duplicate ids, each pass finds the first
                // matching entry.
                fileIds = files.Select(file => file.file_id).ToList();
                List<objFile> lstFileAppend = new List<objFile>();
                for (int i = 0; i < fileIds.Count; i++)
                {
                    string signedFile = "";
                    var id = fileIds[i];
                    string pathFileHash = Publib.PathFileDataFiles + signRequest.user_name + "\\";
                    var objFile = files.Where(p => p.file_id == id).FirstOrDefault();
                    try
                    {
                        if (!IsInsideDataFolder(pathFileHash))
                        {
                            throw new Exception("Tên người dùng không hợp lệ");
                        }
                        string file_id_convert = Publib._getValueToString(objFile.file_id);
                        // The stored JSON file is named by the hex-encoded file_id plus ".json".
                        string hiden_file_id = Utils.EncodeToHex(file_id_convert);
                        string file = pathFileHash + hiden_file_id + ".json";
                        // A missing or empty file is skipped with no error entry, so a file never
                        // hashed, or one whose data was deleted after an earlier append, is simply
                        // absent from the result.
                        if (File.Exists(file) && new FileInfo(file).Length > 0)
                        {
                            // The signature the caller made for the file's hash joins its saved data.
                            if (Publib._getValueToString(objFile.signature) != "") Helper.UpdateJsonFile(pathFileHash, file_id_convert, new Dictionary<string, string>() { { "signature", objFile.signature } });
                            // Read after the update so that a signature just merged in is
                            // included.
                            JObject objData = JObject.Parse(Publib.readTextFile(file));
                            string extension = Publib._getValueToString(objData["extension"]);
                            // Any letter case, as in generateHashXml_SOLRITRA. Stored entries with
                            // any other extension are skipped without an error entry.
                            if (extension.Equals("xml", StringComparison.OrdinalIgnoreCase))
                            {
                                string msgSign = Publib._getValueToString(objData["signature"]);
                                string contenttemp = Publib._getValueToString(objData["content_file_temp"]);
                                string file_name = Publib._getValueToString(objData["file_name"]);
                                string idType = Publib._getValueToString(objData["idType"]);
                                string xadesId = Publib._getValueToString(objData["xadesId"]);
                                List<byte[]> lstData = new List<byte[]>();
                                // Options are not needed here; the state the profile needs is
                                // restored from the stored data below.
                                XmlProfile objXml = new XmlProfile(Algorithm.SHA256, new objInformation());
                                objXml.tempDataList.Add(Encoding.UTF8.GetBytes(contenttemp)); // convert theo kiểu byte
                                objXml.idType.Add(idType);
                                objXml.xadesId = xadesId;
                                objXml.name = objFile.option_xml_form;
                                List<string> lst = new List<string>();
                                lst.Add(msgSign);
                                // One signature for one stored document, so the signed bytes are
                                // at index 0.
                                lstData = objXml.AssignSignautre(lst);
                                // A GUID name gives each signed file its own temporary path in the
                                // user's folder.
                                signedFile = pathFileHash + Guid.NewGuid() + "_signed" + ".xml";
                                File.WriteAllBytes(signedFile, lstData[0]);
                                string content_file = Utils._getContentFile(signedFile);
                                objFile objFileAdd = new objFile();
                                objFileAdd.file_id = file_id_convert;
                                objFileAdd.file_name = file_name;
                                objFileAdd.file_content  = content_file;
                                objFileAdd.status = StatusApi.success;
                                lstFileAppend.Add(objFileAdd);
                                // The stored data and the temporary file are both deleted once the
                                // content has been read; delete errors are ignored so the result
                                // is still returned.
                                try
                                {
                                    File.Delete(file);
                                }
                                catch { }
                                try
                                {
                                    File.Delete(signedFile);
                                }
                                catch { }

                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // objFile is the request entry, so the error names the file as it was
                        // requested.
                        Helper.addFileError(objFile, ex.ToString(), signRequest.user_name, lstError);
                    }

                }
                Dictionary<string, object> data = new Dictionary<string, object>()
                {
                    { "files" , lstFileAppend}
                };
                // Reported as success even when every file failed; failures appear only in
                // lstError.
                result = ResponseHelper.CreateSuccessResponse(MaTrangThai.ThanhCong, "", data);
            }
            catch (Exception ex)
            {
                result = ResponseHelper.CreateErrorResponse(MaTrangThai.KhongXacDinh, ex.ToString(), "error");
            }
            return result;
        }       

        private static bool IsInsideDataFolder(string path)
        {
            string baseFolder = Publib.PathFileDataFiles;
            // An empty data root stands for the current directory; both paths are made absolute
            // before they are compared.
            string root = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." + Path.DirectorySeparatorChar : baseFolder);
            string full = Path.GetFullPath(path);
            // A prefix comparison that ignores letter case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
