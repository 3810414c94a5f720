/*
 * Reads update records from the temporary update XML file and turns each user_update element into
 * a UserUpDate. The file is reloaded from disk on every call, so results reflect its current
 * contents, and IsExistUpTempXml lets a caller check that it is present first. One overload
 * returns every record; the other returns only the first record whose up_listid matches. Both map
 * attributes to fields the same way, passing several raw values through clsConverter. Both swallow
 * every failure and return an empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using LibGlobal;

namespace LibUpdateList
{
    class clsUpDateServer
    {
        /// <summary>
        /// A single shared instance that holds no state; each method works only from the file.
        /// </summary>
        public static clsUpDateServer Instance = new clsUpDateServer();

        private clsUpDateServer()
        {

        }

        public bool IsExistUpTempXml()
        {
            // True only means the path exists at the moment of the call. The file can still be
            // malformed, which the Get methods handle by returning empty results.
            if (File.Exists(clsGlobal.FILE_UPTEMP))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 신규 서버 업데이트 리스트 가져오기
        /// </summary>
        /// <returns></returns>
        public List<clsEnum.UserUpDate> GetUserUpDateList()
        {
            try
            {
                // Loaded again on every call rather than cached. A missing or malformed file
                // throws here, and the catch returns an empty list.
                XDocument doc = XDocument.Load(clsGlobal.FILE_UPTEMP);

                List<clsEnum.UserUpDate> returnlist = new List<clsEnum.UserUpDate>();
                // Descendants matches user_update at any depth, and records keep document order.
                IEnumerable<XElement> dataList = doc.Descendants("user_update");
                foreach (XElement data in dataList)
                {
                    // This mapping is repeated in the single-record overload, so a new attribute
                    // must be added in both places. Absent attributes become empty strings before
                    // conversion. For up_filepath, each pair of backslashes collapses to one: two
                    // become one, and three become two, because Replace works left to right
                    // without overlap.
                    returnlist.Add(
                        new clsEnum.UserUpDate()
                        {
                            up_devlang = clsConverter.UPDevlangConverter(GetValue(data, "up_devlang")),
                            up_patch = clsConverter.UPPatchConverter(GetValue(data, "up_patch")),
                            up_excep = GetValue(data, "up_excep"),
                            up_uninstall_con = GetValue(data, "up_uninstall_con"),
                            up_sn = GetValue(data, "up_sn"),
                            up_date = GetValue(data, "up_date"),
                            up_listid = GetValue(data, "up_listid"),
                            up_model = GetValue(data, "up_model"),
                            up_model_sysid = GetValue(data, "up_model_sysid"),
                            up_modelver = GetValue(data, "up_modelver"),
                            up_type = clsConverter.UPTypeConverter(GetValue(data, "up_type")),
                            up_typemodel = GetValue(data, "up_typemodel"),
                            up_typedesc = GetValue(data, "up_typedesc"),
                            up_class = GetValue(data, "up_class"),
                            up_typever = GetValue(data, "up_typever"),
                            up_typever_field = GetValue(data, "up_typever_field"),
                            up_typevds = GetValue(data, "up_typevds"),
                            up_priority = clsConverter.UPPriorityConverter(GetValue(data, "up_priority")),
                            up_condition = GetValue(data, "up_condition"),
                            up_lang = GetValue(data, "up_lang"),
                            up_comtype = GetValue(data, "up_comtype"),
                            up_setuptype = clsConverter.UPSetuptypeConverter(GetValue(data, "up_setuptype")),
                            up_setupinf = GetValue(data, "up_setupinf"),
                            up_silent = clsConverter.UPSilenttypeConverter(GetValue(data, "up_silent")),
                            up_silent_par = GetValue(data, "up_silent_par"),
                            up_silent_uppar = GetValue(data, "up_silent_uppar"),
                            up_exename = GetValue(data, "up_exename"),
                            up_filename = GetValue(data, "up_filename"),
                            up_filepath = GetValue(data, "up_filepath").Replace("\\\\", "\\"),
                            up_filesize = GetValue(data, "up_filesize"),
                            up_reasontitle = GetValue(data, "up_reasontitle"),
                            up_reasondesc = GetValue(data, "up_reasondesc"),
                            up_reasondesc_up = GetValue(data, "up_reasondesc_up"),
                            up_reboot = clsConverter.UPRebootConverter(GetValue(data, "up_reboot")),
                            up_before_con = GetValue(data, "up_before_con"),
                            up_before_str = GetValue(data, "up_before_str"),
                            up_before_value = GetValue(data, "up_before_value"),
                            up_install_con = GetValue(data, "up_install_con"),
                            up_install_str = GetValue(data, "up_install_str"),
                            up_install_value = GetValue(data, "up_install_value"),
                            up_install_check = GetValue(data, "up_install_check"),
                            up_uninstall_str = GetValue(data, "up_uninstall_str"),
                            up_par = GetValue(data, "up_par"),
                            up_os = GetValue(data, "up_os"),
                            up_model_name = GetValue(data, "up_model_name")
                        }
                    );
                }

                return returnlist;
            }
            catch
            {
                // Any failure, including one thrown inside a clsConverter call for a single
                // record, discards every record already read. Callers therefore cannot tell an
                // error from a file with no records.
                return new List<clsEnum.UserUpDate>();
            }
        }

        /// <summary>
        /// 신규 서버 업데이트 리스트 1개 가져오기
        /// </summary>
        /// <returns></returns>
        public clsEnum.UserUpDate GetUserUpDateList(string id)
        {
            try
            {
                // Like the list overload, this reads the file from disk on each call, so looking
                // up several ids reparses the file each time.
                XDocument doc = XDocument.Load(clsGlobal.FILE_UPTEMP);

                List<clsEnum.UserUpDate> returnlist = new List<clsEnum.UserUpDate>();
                IEnumerable<XElement> dataList = doc.Descendants("user_update");
                foreach (XElement data in dataList)
                {
                    // Exact, case-sensitive match. The first matching record in document order
                    // wins, and later records with the same id are ignored.
                    if (GetValue(data, "up_listid") == id)
                    {
                        // The field mapping mirrors the list overload, including the backslash
                        // collapsing on up_filepath and the clsConverter calls.
                        return
                        new clsEnum.UserUpDate()
                        {
                            up_devlang = clsConverter.UPDevlangConverter(GetValue(data, "up_devlang")),
                            up_patch = clsConverter.UPPatchConverter(GetValue(data, "up_patch")),
                            up_excep = GetValue(data, "up_excep"),
                            up_uninstall_con = GetValue(data, "up_uninstall_con"),
                            up_sn = GetValue(data, "up_sn"),
                            up_date = GetValue(data, "up_date"),
                            up_listid = GetValue(data, "up_listid"),
                            up_model = GetValue(data, "up_model"),
                            up_model_sysid = GetValue(data, "up_model_sysid"),
                            up_modelver = GetValue(data, "up_modelver"),
                            up_type = clsConverter.UPTypeConverter(GetValue(data, "up_type")),
                            up_typemodel = GetValue(data, "up_typemodel"),
                            up_typedesc = GetValue(data, "up_typedesc"),
                            up_class = GetValue(data, "up_class"),
                            up_typever = GetValue(data, "up_typever"),
                            up_typever_field = GetValue(data, "up_typever_field"),
                            up_typevds = GetValue(data, "up_typevds"),
                            up_priority = clsConverter.UPPriorityConverter(GetValue(data, "up_priority")),
                            up_condition = GetValue(data, "up_condition"),
                            up_lang = GetValue(data, "up_lang"),
                            up_comtype = GetValue(data, "up_comtype"),
                            up_setuptype = clsConverter.UPSetuptypeConverter(GetValue(data, "up_setuptype")),
                            up_setupinf = GetValue(data, "up_setupinf"),
                            up_silent = clsConverter.UPSilenttypeConverter(GetValue(data, "up_silent")),
                            up_silent_par = GetValue(data, "up_silent_par"),
                            up_silent_uppar = GetValue(data, "up_silent_uppar"),
                            up_exename = GetValue(data, "up_exename"),
                            up_filename = GetValue(data, "up_filename"),
                            up_filepath = GetValue(data, "up_filepath").Replace("\\\\", "\\"),
                            up_filesize = GetValue(data, "up_filesize"),
                            up_reasontitle = GetValue(data, "up_reasontitle"),
                            up_reasondesc = GetValue(data, "up_reasondesc"),
                            up_reasondesc_up = GetValue(data, "up_reasondesc_up"),
                            up_reboot = clsConverter.UPRebootConverter(GetValue(data, "up_reboot")),
                            up_before_con = GetValue(data, "up_before_con"),
                            up_before_str = GetValue(data, "up_before_str"),
                            up_before_value = GetValue(data, "up_before_value"),
                            up_install_con = GetValue(data, "up_install_con"),
                            up_install_str = GetValue(data, "up_install_str"),
                            up_install_value = GetValue(data, "up_install_value"),
                            up_install_check = GetValue(data, "up_install_check"),
                            up_uninstall_str = GetValue(data, "up_uninstall_str"),
                            up_par = GetValue(data, "up_par"),
                            up_os = GetValue(data, "up_os"),
                            up_model_name = GetValue(data, "up_model_name")
                        };
                    }
                }
                // No record matched. The caller gets a newly constructed UserUpDate either way and
                // must inspect its fields to tell a miss from a hit.
                return new clsEnum.UserUpDate();
            }
            catch
            {
                // A load or conversion failure gives the same freshly constructed record as a
                // miss.
                return new clsEnum.UserUpDate();
            }
        }

        /// <summary>
        /// element의 attribute 값을 가져옴
        /// </summary>
        /// <param name="element">XElement</param>
        /// <param name="attribute">attribute 명</param>
        /// <returns></returns>
        private string GetValue(XElement element, string attribute)
        {
            try
            {
                // Unlike the GetValue in clsSWListXml, element is not checked for null. A null
                // element throws, and the catch still turns that into an empty string.
                if (element.Attribute(attribute) == null)
                    return "";
                return element.Attribute(attribute).Value;
            }
            catch
            {
                return "";
            }
        }
    }
}
