/*
 * Keeps a per-category list of IDs that the user has chosen to show or hide. The list is stored as
 * XML in clsGlobal.FILE_HIDELIST under root/driver, software, update and notice, and each item
 * element holds an ID as its text and the flag in its hide attribute. The single shared instance
 * caches the parsed document, and lookups reload it lazily if it was missing. SetItemHide rewrites
 * the file and replaces the cache, so later lookups see the change at once.
 */
using LibGlobal;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace LibUpdateList
{
    public class clsHideList
    {

        /// <summary>
        /// The constructor is private, so this is the only instance and its cached document is
        /// shared by every caller.
        /// </summary>
        public static clsHideList Instance = new clsHideList();

        private XDocument hideListXML;

        /// <summary>
        /// A missing or unparsable file leaves the cache null instead of throwing, so building the
        /// static instance does not fail; GetItemHide retries the load later.
        /// </summary>
        private clsHideList()
        {
            try
            {
                if (File.Exists(clsGlobal.FILE_HIDELIST))
                {
                    hideListXML = XDocument.Load(clsGlobal.FILE_HIDELIST);
                }
                else
                {
                    hideListXML = null;
                }
            }
            catch
            {
                hideListXML = null;
            }
        }
        /// <summary>
        /// IDs are checked in order, and the first one whose entry holds hide "0" or "1" decides
        /// the result; any other value, or no match, moves on to the next ID. An empty list, a
        /// missing file or a failed load all give SHOW.
        /// </summary>
        public clsEnum.Hide GetItemHide(clsEnum.PoolType type, List<string> hwid)
        {
            string retHide = "";

            if (hideListXML == null)
            {
                try
                {
                    // The load is retried here because the file may have been created after the
                    // instance was built.
                    if (File.Exists(clsGlobal.FILE_HIDELIST))
                    {
                        hideListXML = XDocument.Load(clsGlobal.FILE_HIDELIST);
                    }
                    else
                    {
                        hideListXML = null;
                        return clsEnum.Hide.SHOW;
                    }
                }
                catch
                {
                    return clsEnum.Hide.SHOW;
                }
            }

            foreach (string h in hwid)
            {
                retHide = GetItemHide(type, h);

                if (retHide != null)
                {

                    switch (retHide)
                    {
                        case "0":
                            return clsEnum.Hide.SHOW;
                        case "1":
                            return clsEnum.Hide.HIDE;
                    }
                }
            }

            return clsEnum.Hide.SHOW;
        }

        /// <summary>
        /// Returns the hide attribute of the first matching item in the category's list, or "" when
        /// nothing matches. A missing root or category element, or a matching item without a hide
        /// attribute, ends in "" through the catches.
        /// </summary>
        private string GetItemHide(clsEnum.PoolType type, string hwid)
        {

            string _type = "";

            try
            {
                switch (type)
                {
                    case clsEnum.PoolType.DRIVER:
                        _type = "driver";
                        break;
                    case clsEnum.PoolType.SOFTWARE:
                        _type = "software";
                        break;
                    case clsEnum.PoolType.UPDATE:
                        _type = "update";
                        break;
                    case clsEnum.PoolType.NOTICE:
                        _type = "notice";
                        break;
                }
                var sss = hideListXML.Element("root").Element(_type).Descendants("item");

                string st;
                // Matching is by prefix in either direction. With entry "ABC" and hwid "ABC&1",
                // the entry is shorter, so the first 3 characters of hwid are compared and hwid
                // itself becomes st, which then equals hwid. An entry longer than hwid matches
                // when it starts with hwid, and equal lengths need an exact match.
                foreach (var ss in sss)
                {
                    st = "";
                    if (ss.Value.Length > hwid.Length)
                    {
                        st = ss.Value.Substring(0, hwid.Length);
                    }
                    else if (ss.Value.Length < hwid.Length)
                    {
                        // The entry is a prefix of hwid: the match stands for hwid.
                        st = hwid.Substring(0, ss.Value.Length) == ss.Value ? hwid : "";
                    }
                    else
                    {
                        st = ss.Value;
                    }

                    if (st != "")
                    {
                        if (st == hwid)
                        {
                            try
                            {
                                return ss.Attribute("hide").Value;
                            }
                            catch
                            {
                                return "";
                            }
                        }
                    }
                }
            }
            catch { }


            return "";
        }




        /// <summary>
        /// Writes hwid's entry in Hidelist.xml under the list of its type (D/S/W/N).
        /// </summary>
        public void SetItemHide(clsEnum.UPType type, string hwid, clsEnum.Hide hide)
        {
            string _type = type == clsEnum.UPType.Driver ? "driver" : type == clsEnum.UPType.Software ? "software" : type == clsEnum.UPType.WindowsPath ? "update" : "notice";
            XDocument doc = File.Exists(clsGlobal.FILE_HIDELIST) ? XDocument.Load(clsGlobal.FILE_HIDELIST) : new XDocument(new XElement("root"));
            XElement list = doc.Root.Element(_type);
            if (list == null) doc.Root.Add(list = new XElement(_type));
            // Unlike the prefix lookup, an existing entry is found only by exact text, so writing
            // a shorter ID adds a new item rather than changing a broader one.
            XElement item = list.Elements("item").FirstOrDefault(e => e.Value == hwid);
            if (item == null) list.Add(item = new XElement("item", hwid));
            item.SetAttributeValue("hide", clsConverter.HideConverter(hide));
            doc.Save(clsGlobal.FILE_HIDELIST);
            // Replacing the cache keeps GetItemHide in step with the saved file without reloading
            // it.
            hideListXML = doc;
        }
    }
}
