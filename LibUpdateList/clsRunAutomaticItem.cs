/*
 * Decides whether an item from the automatic-update record should be hidden. It combines the run
 * counters in FILE_AUTOUPDATE with a live install check of the matching server item. For items
 * that have already run, the item's condition string chooses the install check, which may compare
 * against the installed driver's version, date or type, read from clsDriverXml through the
 * hardware IDs of the item's device. Small private helpers convert type codes to pool types and
 * pick the first non-empty driver value from a list of IDs.
 */
using LibGlobal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LibPNPDetect;
using LibBeforeConCheck;


namespace LibUpdateList
{
    public class clsRunAutomaticItem
    {


        /// <summary>
        /// Returns true when an item with this id has a count of 2 or more and a setupend of 0. It
        /// also returns true when the item has a setupend of 1 or more and its server item is not
        /// yet installed at the current version. For example, count "3" with setupend "0" gives
        /// true, while count "1" with setupend "0" matches neither branch and gives false. A
        /// missing file or attribute, or a non-numeric counter, also gives false.
        /// </summary>
        public static bool IsHideAutoUpdateItem(string id)
        {

            try
            {

                // The file is read afresh on every call.
                XDocument autoDoc = XDocument.Load(clsGlobal.FILE_AUTOUPDATE);

                var xmlItem = from item in autoDoc.Descendants("item")
                              where item.Attribute("id").Value == id
                              select item;


                if (xmlItem.Count() >= 1)
                {
                    foreach (var aitem in xmlItem)
                    {

                        if (int.Parse(aitem.Attribute("count").Value) >= 2 && int.Parse(aitem.Attribute("setupend").Value) == 0)
                        {
                            return true;
                        }
                        //下記は、Client端末の情報で、自動実行後はこちらの情報になる
                        else if (int.Parse(aitem.Attribute("setupend").Value) >= 1)
                        {
                            var upitem = clsUpDateServer.Instance.GetUserUpDateList(id);
                            // If the server list returns an item with another id, this record is
                            // skipped and the loop moves to the next record with the same id.
                            if (upitem.up_listid == id)
                            {
                                clsEnum.Setup setup = clsEnum.Setup.NOT_INSTALL;

                                List<string> hwidList = new List<string>();
                                //デバイスの有無をとってくる
                                clsEnum.PoolData _deviceData = clsPoolXml.Instance.GetPoolDataItem(clsEnum.PoolType.DRIVER, clsGlobal.COMPUTER_PROJECTNAME, upitem.up_typemodel, upitem.up_typevds);

                                foreach (var h in upitem.up_typevds.Split(','))
                                {
                                    hwidList.Add(h);
                                }

                                if (_deviceData.HwIdList == null)
                                {
                                    _deviceData.HwIdList = hwidList;
                                }

                                // For a REG condition, the first comma-separated field of
                                // up_install_str picks the check. The three driver keys pass the
                                // installed value found for the device as an extra argument, and
                                // both comparisons ignore case.
                                if (upitem.up_install_con.ToUpper() == "REG")
                                {
                                    var s = from devs in upitem.up_install_str.Split(',')
                                            select devs;

                                    switch (s.ElementAt(0).ToUpper())
                                    {
                                        case "DRIVERVERSION":

                                            // The item's up_type is converted to a pool type;
                                            // anything but DRIVER makes the helper return "", and
                                            // that is what CheckInstall then receives.
                                            setup = clsInstallCheck.Instance.CheckInstall(upitem.up_install_con, upitem.up_install_str, upitem.up_install_value, GetItemVersion(ConverterType(upitem.up_type), _deviceData.HwIdList), upitem.up_install_check);

                                            break;
                                        case "DRIVERDATE":

                                            setup = clsInstallCheck.Instance.CheckInstall(upitem.up_install_con, upitem.up_install_str, upitem.up_install_value, GetItemDate(ConverterType(upitem.up_type), _deviceData.HwIdList), upitem.up_install_check);

                                            break;
                                        case "DEVICETYPE":

                                            setup = clsInstallCheck.Instance.CheckInstall(upitem.up_install_con, upitem.up_install_str, upitem.up_install_value, GetItemType(ConverterType(upitem.up_type), _deviceData.HwIdList), upitem.up_install_check);
                                            break;

                                        case "OSUPDATE":
                                            // OSUPDATE looks only at whether the hotfix named in
                                            // up_typemodel is present, giving NOT_INSTALL or
                                            // ALREADY_INSTALL.
                                            if (!clsInstallCheck.Instance.CheckHotfixInstall(upitem.up_typemodel))
                                            {
                                                setup = clsEnum.Setup.NOT_INSTALL;
                                            }
                                            else
                                            {
                                                setup = clsEnum.Setup.ALREADY_INSTALL;
                                            }
                                            break;
                                        default:

                                            setup = clsInstallCheck.Instance.CheckInstall(upitem.up_install_con, upitem.up_install_str, upitem.up_install_value, upitem.up_install_check);
                                            break;
                                    }

                                }
                                else
                                {

                                    setup = clsInstallCheck.Instance.CheckInstall(upitem.up_install_con, upitem.up_install_str, upitem.up_install_value, upitem.up_install_check);
                                }

                                //インストール済みのデバイスと実行抑制対象のプログラムが一緒だった場合実行しない。
                                if (setup == clsEnum.Setup.ALREADY_NOWVERSION || setup == clsEnum.Setup.ALREADY_INSTALL)
                                {
                                    return false;
                                }
                                else
                                {
                                    //バージョンが違うデバイスまたはデバイス無しは実行対象
                                    return true;
                                }
                            }

                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the one-letter codes; an unknown code falls back to DRIVER rather than failing.
        /// </summary>
        private static clsEnum.PoolType ConverterType(string type)
        {

            switch (type)
            {
                case "D":
                    return clsEnum.PoolType.DRIVER;
                case "S":
                    return clsEnum.PoolType.SOFTWARE;
                case "W":
                    return clsEnum.PoolType.UPDATE;
                case "N":
                    return clsEnum.PoolType.NOTICE;
                default:
                    break;
            }
            return clsEnum.PoolType.DRIVER;
        }



        /// <summary>
        /// Only the four listed members have their own pool type; any other member falls back to
        /// DRIVER.
        /// </summary>
        private static clsEnum.PoolType ConverterType(clsEnum.UPType type)
        {

            switch (type)
            {
                //Driver
                case clsEnum.UPType.明示的ドライバ:
                    return clsEnum.PoolType.DRIVER;
                //暗黙的ドライバ
                case clsEnum.UPType.暗黙的ドライバ:
                    return clsEnum.PoolType.SOFTWARE;
                //Windows Update
                case clsEnum.UPType.OSパッチ:
                    return clsEnum.PoolType.UPDATE;
                //通知
                case clsEnum.UPType.アップデートアドバイス:
                    return clsEnum.PoolType.NOTICE;

                //他
                default:
                    break;
            }
            return clsEnum.PoolType.DRIVER;
        }


        /// <summary>
        /// Only DRIVER items are looked up. The first ID in list order with a non-empty type wins,
        /// and any other pool type or an empty list yields "". GetItemVersion and GetItemDate below
        /// follow the same rule.
        /// </summary>
        private static string GetItemType(clsEnum.PoolType type, List<string> hwidList)
        {
            string _regItem = "";
            switch (type)
            {
                case clsEnum.PoolType.DRIVER:
                    foreach (string s in hwidList)
                    {
                        _regItem = clsDriverXml.Instance.GetItemType(s);

                        if (!_regItem.Equals(""))
                            return _regItem;
                    }
                    break;
            }

            return "";
        }


        /// <summary>
        /// Uses the same first-non-empty rule as GetItemType, reading the driver version instead.
        /// </summary>
        private static string GetItemVersion(clsEnum.PoolType type, List<string> hwidList)
        {
            string _regItem = "";
            switch (type)
            {
                case clsEnum.PoolType.DRIVER:
                    foreach (string s in hwidList)
                    {
                        _regItem = clsDriverXml.Instance.GetItemVersion(s);

                        if (!_regItem.Equals(""))
                            return _regItem;
                    }
                    break;
            }

            return "";
        }


        /// <summary>
        /// Uses the same first-non-empty rule as GetItemType, reading the driver date instead.
        /// </summary>
        private static string GetItemDate(clsEnum.PoolType type, List<string> hwidList)
        {
            string _regItem = "";
            switch (type)
            {
                case clsEnum.PoolType.DRIVER:
                    foreach (string s in hwidList)
                    {
                        _regItem = clsDriverXml.Instance.GetItemDate(s);

                        if (!_regItem.Equals(""))
                            return _regItem;
                    }
                    break;

            }

            return "";
        }

    }
}
