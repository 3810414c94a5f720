/*
 * Keeps a list of update items in one XML file at clsGlobal.FILE_UPLIST: a root element holding
 * item elements, each with state attributes and a db/user_update child carrying the update's
 * details. Creating the singleton Instance creates the file when it is missing. AddItem appends an
 * item, the Change methods and CountingUpdate rewrite attributes of items matched by id, and
 * RemoveItem deletes one; each of these loads the whole document, edits it and saves it back while
 * holding a lock on the path string. The GetItems and GetItem readers turn items into
 * clsEnum.UpListItem values, reading missing attributes as empty strings, and GetItems orders them
 * by update type and, when filtered by list type, by seq. Putting an item into the INSTALL_STARTED
 * or INSTALLED setup state, on add or on update, also records an install count through
 * LibDownInstall.clsCounting.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LibGlobal;
using System.Collections.Generic;

namespace LibUpdateList
{
    /// <summary>
    /// Every public method reads clsGlobal.FILE_UPLIST again instead of keeping a cached copy. A
    /// change made by any method is therefore seen by the next call, and the file on disk is the
    /// only state the methods share.
    /// </summary>
    public class clsUpListXml
    {
        /// <summary>
        /// Initialising this static field runs the private constructor, so the list file is
        /// created, if absent, when the class is first used. GetItems(type) also calls back through
        /// this field, which refers to the same object.
        /// </summary>
        public static clsUpListXml Instance = new clsUpListXml();

        #region Singleton..
        /// <summary>
        /// The constructor is private, so Instance is the only object. It creates an empty list file
        /// when none exists yet.
        /// </summary>
        private clsUpListXml()
        {
            // Only whether the file exists is tested. An existing file is neither checked nor
            // rewritten here, whatever its content.
            if (!IsXmlExists)
                CreateXmlFile();
        }

        /// <summary>
        /// Reports whether the list file exists at the moment of the call. File.Exists also gives
        /// false when the path is invalid or cannot be accessed, and CreateXmlFile then goes on to
        /// try to create the file.
        /// </summary>
        public bool IsXmlExists
        {
            get
            {
                return (File.Exists(clsGlobal.FILE_UPLIST));
            }
        }
        

        /// <summary>
        /// Writes a new list file holding only an XML declaration and an empty root element,
        /// creating the data folder first when needed.
        /// </summary>
        public void CreateXmlFile()
        {
            // Returning early keeps an existing list from being replaced by an empty one, so
            // repeated calls leave the file as it is.
            if (IsXmlExists == true)
                return;

            // The folder is created first because XmlDocument.Save does not create missing
            // directories and would throw.
            if (!Directory.Exists(clsGlobal.PATH_DATA_USER))
                Directory.CreateDirectory(clsGlobal.PATH_DATA_USER);

            XmlDocument xmlDoc = new XmlDocument();
            // XmlDocument accepts a declaration only as the first node, so it is appended before
            // the root element. It states version 1.0, UTF-8 and standalone yes.
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes"));

            // The root element has no prefix and no namespace, so the plain XPath "root" used by
            // the other methods selects it without a namespace manager.
            XmlNode root = xmlDoc.CreateElement("", "root", "");
            xmlDoc.AppendChild(root);

            // Readers find no items in this file until AddItem appends some.
            xmlDoc.Save(clsGlobal.FILE_UPLIST);
        }

        /// <summary>
        /// Sets the setup attribute of every item whose id equals orgItem.id to the text
        /// clsConverter.SetupConverter gives for setup. For INSTALL_STARTED or INSTALLED it also
        /// records an install count, built from orgItem's own User_UpDate values rather than from
        /// the file.
        /// </summary>
        public void CountingUpdate(clsEnum.UpListItem orgItem, clsEnum.Setup setup)
        {
            // The lock is taken on the path string object and covers only callers in this process
            // that lock it. It keeps two load-edit-save cycles from interleaving, so one cannot
            // save over the other's change. The read methods further down load the file without
            // it.
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The whole file is parsed on every call. When the file is missing or is not
                // well-formed XML, Load throws and nothing is changed.
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                // SelectSingleNode("root") on the document selects the root element created by
                // CreateXmlFile. If the top element has another name, rootNode is null and the
                // next line throws.
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                // Only item elements directly under root are considered.
                XmlNodeList itemList = rootNode.SelectNodes("item");

                // The loop does not stop at the first match. If several items share the id, each
                // one is updated and, for the two install states, each one records its own count.
                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    // Every item must carry an id attribute, or reading Value throws. The
                    // comparison is exact and case-sensitive, with no trimming, unlike the trimmed
                    // comparison in RemoveItem.
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {

                        // Only an existing setup attribute is changed; this line never creates
                        // one, so an item without it makes the call throw.
                        xNode.Attributes["setup"].Value = clsConverter.SetupConverter(setup);

                        //설치 진행 / 설치 완료 시에 카운팅 하기위해서 XML 생성
                        if (setup == clsEnum.Setup.INSTALLED ||
                            setup == clsEnum.Setup.INSTALL_STARTED)
                        {
                            // A new counter object is made for each match. The count is written
                            // here, before the list file is saved further down.
                            LibDownInstall.clsCounting cn = new LibDownInstall.clsCounting();

                            clsStruct.UP_ITEM item = new clsStruct.UP_ITEM();
                            // The count record takes its title, class and version from the
                            // caller's item. Type and priority are turned into text by the same
                            // converters AddItem uses.
                            item.Title = orgItem.User_UpDate.up_reasontitle;
                            item.ClassID = orgItem.User_UpDate.up_class;
                            item.InstallVersion = orgItem.User_UpDate.up_typever;
                            item.Type = clsConverter.UPTypeConverter(orgItem.User_UpDate.up_type);
                            item.Priority = clsConverter.UPPriorityConverter(orgItem.User_UpDate.up_priority);
                            cn.AddInstallCountingXML(LibDownInstall.clsCounting.CNT_TYPE.INSTALL, item);
                        }
                    }
                    #endregion
                }

                // The document is saved even when no item matched, which rewrites the file with
                // unchanged content.
                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Takes the same steps, with the same results, as CountingUpdate. It updates setup on
        /// every item with orgItem.id and records an install count for INSTALL_STARTED or
        /// INSTALLED, so calling either method for a state change also counts.
        /// </summary>
        public void ChangeSetupState(clsEnum.UpListItem orgItem, clsEnum.Setup setup)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The file is read again here rather than reused, so changes saved by any earlier
                // call are included.
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    // Exact, case-sensitive id match. Every item must carry an id attribute or the
                    // loop throws.
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {

                        // The setup attribute must already exist on the matched item.
                        xNode.Attributes["setup"].Value = clsConverter.SetupConverter(setup);

                        //설치 진행 / 설치 완료 시에 카운팅 하기위해서 XML 생성
                        if (setup == clsEnum.Setup.INSTALLED ||
                            setup == clsEnum.Setup.INSTALL_STARTED)
                        {
                            // The install count is recorded before the list file is saved.
                            LibDownInstall.clsCounting cn = new LibDownInstall.clsCounting();

                            clsStruct.UP_ITEM item = new clsStruct.UP_ITEM();
                            item.Title = orgItem.User_UpDate.up_reasontitle;
                            item.ClassID = orgItem.User_UpDate.up_class;
                            item.InstallVersion = orgItem.User_UpDate.up_typever;
                            item.Type = clsConverter.UPTypeConverter(orgItem.User_UpDate.up_type);
                            item.Priority = clsConverter.UPPriorityConverter(orgItem.User_UpDate.up_priority);
                            cn.AddInstallCountingXML(LibDownInstall.clsCounting.CNT_TYPE.INSTALL, item);
                        }
                    }
                    #endregion
                }

                // Saved even when no id matched.
                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Changes only the setupselect attribute of every item whose id equals orgItem.id, and
        /// records no count. A matched item without a setupselect attribute makes the call throw.
        /// </summary>
        public void ChangeSetupSelectState(clsEnum.UpListItem orgItem, clsEnum.SetupSelect value)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {
                        // The converter's text is what GetItems later turns back with
                        // clsConverter.SetupSelectConverter.
                        xNode.Attributes["setupselect"].Value = clsConverter.SetupSelectConverter(value);
                    }
                    #endregion
                }

                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }
        /// <summary>
        /// Works like the two-argument overload but also sets runsetup on the same matched items.
        /// Both attributes change in one save, so no reader sees one changed without the other.
        /// </summary>
        public void ChangeSetupSelectState(clsEnum.UpListItem orgItem, clsEnum.SetupSelect value, clsEnum.RunSetup runValue)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {
                        xNode.Attributes["setupselect"].Value = clsConverter.SetupSelectConverter(value);
                        // The runsetup attribute must also exist on the matched item.
                        xNode.Attributes["runsetup"].Value = clsConverter.RunSetupConverter(runValue);
                    }
                    #endregion
                }

                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Writes setupsrc as given, without conversion, and filesrc through clsConverter, on every
        /// item whose id matches. The setupsrc text is what GetItems(type) compares with "1" when
        /// it picks items for most list types.
        /// </summary>
        public void ChangeSetupSrcState(clsEnum.UpListItem orgItem, string setupSrc, clsEnum.FileSrc fileSrc)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {
                        // The text is stored as given. An item only passes the setupsrc filters in
                        // GetItems(type) when this is exactly "1".
                        xNode.Attributes["setupsrc"].Value = setupSrc;
                        xNode.Attributes["filesrc"].Value = clsConverter.FileSrcConverter(fileSrc);
                    }
                    #endregion
                }

                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Also writes the download attribute together with setupsrc and filesrc; all three change
        /// in one save.
        /// </summary>
        public void ChangeSetupSrcState(clsEnum.UpListItem orgItem, string setupSrc, clsEnum.FileSrc fileSrc, clsEnum.Downloaded download)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {
                        // The download attribute must already exist on the matched item, like the
                        // other two.
                        xNode.Attributes["download"].Value = clsConverter.DownloadedConverter(download);
                        xNode.Attributes["setupsrc"].Value = setupSrc;
                        xNode.Attributes["filesrc"].Value = clsConverter.FileSrcConverter(fileSrc);
                    }
                    #endregion
                }

                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Sets runsetup on every item whose id equals orgItem.id. No other attribute changes and
        /// no count is recorded.
        /// </summary>
        public void ChangeRunSetupState(clsEnum.UpListItem orgItem, clsEnum.RunSetup value)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    if (xNode.Attributes["id"].Value == orgItem.id)
                    {
                        xNode.Attributes["runsetup"].Value = clsConverter.RunSetupConverter(value);
                    }
                    #endregion
                }

                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Works like the overload above but takes the id directly, so no UpListItem is needed to
        /// change runsetup.
        /// </summary>
        public void ChangeRunSetupState(string id, clsEnum.RunSetup value)
        {
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");
                XmlNodeList itemList = rootNode.SelectNodes("item");

                foreach (XmlNode xNode in itemList)
                {

                    #region Node Attribute
                    // Same exact id comparison as the other overload.
                    if (xNode.Attributes["id"].Value == id)
                    {
                        xNode.Attributes["runsetup"].Value = clsConverter.RunSetupConverter(value);
                    }
                    #endregion
                }

                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }
        /// <summary>
        /// UpList Item을 추가한다.(Db, USER)
        /// </summary>
        /// <returns></returns>
        public void AddItem(clsEnum.UpListItem orgItem)
        {
            // Holding the lock while the file is loaded, extended and saved keeps an item added
            // here from being lost to a concurrent write in this process.
            lock (clsGlobal.FILE_UPLIST)
            {
                // In the fields CheckedNullData covers, null becomes "" before anything is
                // written. Converted fields and fields it does not cover are written as the caller
                // gives them.
                CheckedNullData(ref orgItem);

                System.Xml.XmlElement item;
                System.Xml.XmlElement pool;
                System.Xml.XmlElement db;
                System.Xml.XmlElement user_up;
                System.Xml.XmlAttribute newAttribute;
                System.Xml.XmlNode root;

                XmlDocument xmlDoc = new XmlDocument();
                // No check is made for an item with the same id. Adding it twice leaves two items;
                // the Change methods then update both, and RemoveItem removes only the first.
                xmlDoc.Load(clsGlobal.FILE_UPLIST);

                root = xmlDoc.SelectSingleNode("root");

                // The new element is created by this document but is not attached until every part
                // is built.
                item = xmlDoc.CreateElement("item");
            
                #region Node Attribute

                // The id is the key that every Change method and RemoveItem match on.
                newAttribute = xmlDoc.CreateAttribute("id");
                newAttribute.Value = orgItem.id;
                item.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("setupselect");
                // Each state attribute is written as the text its clsConverter method gives.
                // GetItems turns it back with the converter of the same name, so the two
                // directions must stay in step.
                newAttribute.Value = clsConverter.SetupSelectConverter(orgItem.setupselect);
                item.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("download");
                newAttribute.Value = clsConverter.DownloadedConverter(orgItem.download);
                item.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("runsetup");
                newAttribute.Value = clsConverter.RunSetupConverter(orgItem.runsetup);
                item.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("setup");
                newAttribute.Value = clsConverter.SetupConverter(orgItem.setup);
                item.SetAttributeNode(newAttribute);

                //설치 진행 / 설치 완료 시에 카운팅 하기위해서 XML 생성
                if (orgItem.setup == clsEnum.Setup.INSTALLED ||
                    orgItem.setup == clsEnum.Setup.INSTALL_STARTED)
                {
                    // The count is recorded as soon as the setup attribute is built, before the
                    // item is finished and before the file is saved, so each AddItem call in one
                    // of these states counts once.
                    LibDownInstall.clsCounting cn = new LibDownInstall.clsCounting();

                    clsStruct.UP_ITEM countItem = new clsStruct.UP_ITEM();
                    countItem.Title = orgItem.User_UpDate.up_reasontitle;
                    countItem.ClassID = orgItem.User_UpDate.up_class;
                    countItem.InstallVersion = orgItem.User_UpDate.up_typever;
                    countItem.Type = clsConverter.UPTypeConverter(orgItem.User_UpDate.up_type);
                    countItem.Priority = clsConverter.UPPriorityConverter(orgItem.User_UpDate.up_priority);
                    cn.AddInstallCountingXML(LibDownInstall.clsCounting.CNT_TYPE.INSTALL, countItem);
                }

                // The hide attribute is written through clsConverter and read back by
                // HideConverter in the readers.
                newAttribute = xmlDoc.CreateAttribute("hide");
                newAttribute.Value = clsConverter.HideConverter(orgItem.hide);
                item.SetAttributeNode(newAttribute);

                // seq is stored as given. GetItems(type) places an item by matching this text
                // exactly against 0 to 99, and the readers treat an empty seq as "99".
                newAttribute = xmlDoc.CreateAttribute("seq");
                newAttribute.Value = orgItem.seq;
                item.SetAttributeNode(newAttribute);

                // setupsrc is stored as given, unconverted.
                newAttribute = xmlDoc.CreateAttribute("setupsrc");
                newAttribute.Value = orgItem.setupsrc;
                item.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("filesrc");
                newAttribute.Value = clsConverter.FileSrcConverter(orgItem.filesrc);
                item.SetAttributeNode(newAttribute);

                #endregion

                // An empty pool element is added as the first child of item; no method here reads
                // or writes it.
                pool = xmlDoc.CreateElement("pool");
                item.AppendChild(pool);

                // db is appended after pool. It holds the single user_update element that the
                // readers reach through Element("db").Element("user_update").
                db = xmlDoc.CreateElement("db");

                user_up = xmlDoc.CreateElement("user_update");

                // 사용시에는 Type Converter 사용..
                #region USER_UPDATE ATTRIBUTE
                newAttribute = xmlDoc.CreateAttribute("up_sn");
                // The fields up_type, up_priority, up_setuptype, up_silent, up_reboot, up_patch
                // and up_devlang go through clsConverter. The readers convert them back with the
                // matching converters; all other fields are stored as plain text.
                newAttribute.Value = orgItem.User_UpDate.up_sn;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_date");
                newAttribute.Value = orgItem.User_UpDate.up_date;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_listid");
                newAttribute.Value = orgItem.User_UpDate.up_listid;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_model");
                newAttribute.Value = orgItem.User_UpDate.up_model;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_model_sysid");
                newAttribute.Value = orgItem.User_UpDate.up_model_sysid;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_modelver");
                newAttribute.Value = orgItem.User_UpDate.up_modelver;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_type");
                // The type stored here is what GetItems() groups by and what the PNP list filters
                // on.
                newAttribute.Value = clsConverter.UPTypeConverter(orgItem.User_UpDate.up_type);
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_typemodel");
                newAttribute.Value = orgItem.User_UpDate.up_typemodel;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_typedesc");
                newAttribute.Value = orgItem.User_UpDate.up_typedesc;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_class");
                newAttribute.Value = orgItem.User_UpDate.up_class;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_typever");
                newAttribute.Value = orgItem.User_UpDate.up_typever;
                user_up.SetAttributeNode(newAttribute);

                // The member up_realHwid is stored under the lower-case name up_realhwid, which is
                // the name the readers look up.
                newAttribute = xmlDoc.CreateAttribute("up_realhwid");
                newAttribute.Value = orgItem.User_UpDate.up_realHwid;
                user_up.SetAttributeNode(newAttribute);


                newAttribute = xmlDoc.CreateAttribute("up_typever_field");
                newAttribute.Value = orgItem.User_UpDate.up_typever_field;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_typevds");
                newAttribute.Value = orgItem.User_UpDate.up_typevds;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_priority");
                // The stored priority decides which list types in GetItems(type) include the item.
                newAttribute.Value =clsConverter.UPPriorityConverter(orgItem.User_UpDate.up_priority);
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_condition");
                newAttribute.Value = orgItem.User_UpDate.up_condition;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_lang");
                newAttribute.Value = orgItem.User_UpDate.up_lang;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_comtype");
                newAttribute.Value = orgItem.User_UpDate.up_comtype;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_setuptype");
                newAttribute.Value = clsConverter.UPSetuptypeConverter(orgItem.User_UpDate.up_setuptype);
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_setupinf");
                newAttribute.Value = orgItem.User_UpDate.up_setupinf;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_silent");
                newAttribute.Value = clsConverter.UPSilenttypeConverter(orgItem.User_UpDate.up_silent);
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_silent_par");
                newAttribute.Value = orgItem.User_UpDate.up_silent_par;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_silent_uppar");
                newAttribute.Value = orgItem.User_UpDate.up_silent_uppar;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_exename");
                newAttribute.Value = orgItem.User_UpDate.up_exename;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_os");
                newAttribute.Value = orgItem.User_UpDate.up_os;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_filename");
                newAttribute.Value = orgItem.User_UpDate.up_filename;
                user_up.SetAttributeNode(newAttribute);
            
                newAttribute = xmlDoc.CreateAttribute("up_filepath");
                newAttribute.Value = orgItem.User_UpDate.up_filepath;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_filesize");
                newAttribute.Value = orgItem.User_UpDate.up_filesize;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_reasontitle");
                newAttribute.Value = orgItem.User_UpDate.up_reasontitle;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_reasondesc");
                newAttribute.Value = orgItem.User_UpDate.up_reasondesc;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_reasondesc_up");
                newAttribute.Value = orgItem.User_UpDate.up_reasondesc_up;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_reboot");
                newAttribute.Value = clsConverter.UPRebootConverter(orgItem.User_UpDate.up_reboot);
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_before_con");
                newAttribute.Value = orgItem.User_UpDate.up_before_con;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_before_str");
                newAttribute.Value = orgItem.User_UpDate.up_before_str;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_before_value");
                newAttribute.Value = orgItem.User_UpDate.up_before_value;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_install_con");
                newAttribute.Value = orgItem.User_UpDate.up_install_con;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_install_str");
                newAttribute.Value = orgItem.User_UpDate.up_install_str;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_install_value");
                newAttribute.Value = orgItem.User_UpDate.up_install_value;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_uninstall_con");
                newAttribute.Value = orgItem.User_UpDate.up_uninstall_con;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_uninstall_str");
                newAttribute.Value = orgItem.User_UpDate.up_uninstall_str;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_excep");
                newAttribute.Value = orgItem.User_UpDate.up_excep;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_patch");
                newAttribute.Value = clsConverter.UPPatchConverter(orgItem.User_UpDate.up_patch);
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_devlang");
                newAttribute.Value = clsConverter.UPDevlangConverter(orgItem.User_UpDate.up_devlang);
                user_up.SetAttributeNode(newAttribute);
            

                newAttribute = xmlDoc.CreateAttribute("up_par");
                newAttribute.Value = orgItem.User_UpDate.up_par;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_install_check");
                newAttribute.Value = orgItem.User_UpDate.up_install_check;
                user_up.SetAttributeNode(newAttribute);

                newAttribute = xmlDoc.CreateAttribute("up_model_name");
                newAttribute.Value = orgItem.User_UpDate.up_model_name;
                user_up.SetAttributeNode(newAttribute);

                #endregion

                // user_update goes inside db, and db goes inside item, giving item/db/user_update,
                // the path RemoveItem and the readers expect.
                db.AppendChild(user_up);

                item.AppendChild(db);
                // The item is attached to root only after all its parts are built. An exception
                // while building leaves the document, and so the file, unchanged, although an
                // install count recorded above stays recorded.
                root.AppendChild(item);

                // Saving writes the whole document back, so the new item lands after every
                // existing one and GetItems keeps that file order within each type.
                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }

        /// <summary>
        /// Replaces null with "" in seventeen User_UpDate text fields, so AddItem writes empty
        /// attributes for them; every other field is left as it is. Because orgItem is passed by
        /// ref, AddItem's own parameter receives the changes before any attribute is built.
        /// </summary>
        void CheckedNullData(ref clsEnum.UpListItem orgItem)
        {
            if (orgItem.User_UpDate.up_typedesc == null) orgItem.User_UpDate.up_typedesc = "";
            if (orgItem.User_UpDate.up_typever == null) orgItem.User_UpDate.up_typever= "";
            if (orgItem.User_UpDate.up_typevds == null) orgItem.User_UpDate.up_typevds = "";
            if (orgItem.User_UpDate.up_setupinf== null) orgItem.User_UpDate.up_setupinf= "";
            if (orgItem.User_UpDate.up_silent_par== null) orgItem.User_UpDate.up_silent_par= "";
            if (orgItem.User_UpDate.up_silent_uppar== null) orgItem.User_UpDate.up_silent_uppar= "";
            if (orgItem.User_UpDate.up_exename== null) orgItem.User_UpDate.up_exename= "";
            if (orgItem.User_UpDate.up_filename== null) orgItem.User_UpDate.up_filename= "";
            if (orgItem.User_UpDate.up_filepath== null) orgItem.User_UpDate.up_filepath= "";
            if (orgItem.User_UpDate.up_reasontitle== null) orgItem.User_UpDate.up_reasontitle= "";
            if (orgItem.User_UpDate.up_reasondesc== null) orgItem.User_UpDate.up_reasondesc= "";
            if (orgItem.User_UpDate.up_install_con== null) orgItem.User_UpDate.up_install_con= "";
            if (orgItem.User_UpDate.up_install_str== null) orgItem.User_UpDate.up_install_str= "";
            if (orgItem.User_UpDate.up_install_value== null) orgItem.User_UpDate.up_install_value= "";
            if (orgItem.User_UpDate.up_excep== null) orgItem.User_UpDate.up_excep= "";
            if (orgItem.User_UpDate.up_par== null) orgItem.User_UpDate.up_par= "";
            if (orgItem.User_UpDate.up_model_name== null) orgItem.User_UpDate.up_model_name= "";

        }


        /// <summary>
        /// Reads every item and returns them grouped by update type: all Driver items first, then
        /// Firmware, Software and Application, each group in file order. Items with any other
        /// up_type value are left out. For example, a file holding Application A, Driver B,
        /// Software C and Driver D gives B, D, C, A.
        /// </summary>
        public List<clsEnum.UpListItem> GetItems()
        {
            // A missing file is created empty first, so the read below finds no items instead of
            // throwing. This method does not take the write lock.
            if (!File.Exists(clsGlobal.FILE_UPLIST))
                CreateXmlFile();

            XDocument doc = XDocument.Load(clsGlobal.FILE_UPLIST);
            List<clsEnum.UpListItem> list = new List<clsEnum.UpListItem>();
            List<clsEnum.UpListItem> tempList = new List<clsEnum.UpListItem>();
            // Descendants matches item elements at any depth, while the write methods handle only
            // those directly under root.
            var  q = from item in doc.Descendants("item") select item;

            clsEnum.UpListItem value;
            foreach (XElement item in q)
            {
                // A fresh value is made for each element, so entries in the list do not share
                // state.
                value = new clsEnum.UpListItem();
                // Missing attributes read as "" through GetAttributeValue and are passed to the
                // converters as "".
                value.id = GetAttributeValue(item, "id");
                value.setupselect = clsConverter.SetupSelectConverter(GetAttributeValue(item, "setupselect"));
                value.download = clsConverter.DownloadedConverter(GetAttributeValue(item, "download"));
                value.runsetup = clsConverter.RunSetupConverter(GetAttributeValue(item, "runsetup"));
                value.setup = clsConverter.SetupConverter(GetAttributeValue(item, "setup"));
                value.hide = clsConverter.HideConverter(GetAttributeValue(item, "hide"));
                // An empty or missing seq becomes "99", which places such items in the last
                // ordering pass of GetItems(type).
                value.seq = (string.IsNullOrEmpty(GetAttributeValue(item, "seq")) == true ? "99" : GetAttributeValue(item, "seq"));
                value.setupsrc = GetAttributeValue(item, "setupsrc");
                value.filesrc = clsConverter.FileSrcConverter(GetAttributeValue(item, "filesrc"));

                // An item without a db child makes this line throw. With db but no user_update,
                // xEle is null and every field below reads as "".
                XElement xEle = item.Element("db").Element("user_update");

                #region USER_UPDATE ATTRIBUTE
                value.User_UpDate.up_os = GetAttributeValue(xEle, "up_os");
                value.User_UpDate.up_sn = GetAttributeValue(xEle, "up_sn");
                value.User_UpDate.up_date = GetAttributeValue(xEle, "up_date");
                value.User_UpDate.up_listid = GetAttributeValue(xEle, "up_listid");
                value.User_UpDate.up_model = GetAttributeValue(xEle, "up_model");
                value.User_UpDate.up_model_sysid = GetAttributeValue(xEle, "up_model_sysid");
                value.User_UpDate.up_modelver = GetAttributeValue(xEle, "up_modelver");
                value.User_UpDate.up_type = clsConverter.UPTypeConverter(GetAttributeValue(xEle, "up_type"));
                value.User_UpDate.up_typemodel = GetAttributeValue(xEle, "up_typemodel");
                value.User_UpDate.up_typedesc = GetAttributeValue(xEle, "up_typedesc");
                value.User_UpDate.up_class = GetAttributeValue(xEle, "up_class");
                value.User_UpDate.up_typever = GetAttributeValue(xEle, "up_typever");
                value.User_UpDate.up_typever_field = GetAttributeValue(xEle, "up_typever_field");
                value.User_UpDate.up_typevds = GetAttributeValue(xEle, "up_typevds");
                value.User_UpDate.up_priority = clsConverter.UPPriorityConverter(GetAttributeValue(xEle, "up_priority"));
                value.User_UpDate.up_condition = GetAttributeValue(xEle, "up_condition");
                value.User_UpDate.up_lang = GetAttributeValue(xEle, "up_lang");
                value.User_UpDate.up_comtype = GetAttributeValue(xEle, "up_comtype");
                value.User_UpDate.up_setuptype = clsConverter.UPSetuptypeConverter(GetAttributeValue(xEle, "up_setuptype"));
                value.User_UpDate.up_setupinf = GetAttributeValue(xEle, "up_setupinf");
                value.User_UpDate.up_silent = clsConverter.UPSilenttypeConverter(GetAttributeValue(xEle, "up_silent"));
                value.User_UpDate.up_silent_par = GetAttributeValue(xEle, "up_silent_par");
                value.User_UpDate.up_silent_uppar = GetAttributeValue(xEle, "up_silent_uppar");
                value.User_UpDate.up_exename = GetAttributeValue(xEle, "up_exename");
                value.User_UpDate.up_filename = GetAttributeValue(xEle, "up_filename");
                value.User_UpDate.up_filepath = GetAttributeValue(xEle, "up_filepath");
                value.User_UpDate.up_filesize = GetAttributeValue(xEle, "up_filesize");
                value.User_UpDate.up_reasontitle = GetAttributeValue(xEle, "up_reasontitle");
                value.User_UpDate.up_reasondesc = GetAttributeValue(xEle, "up_reasondesc");
                value.User_UpDate.up_reasondesc_up = GetAttributeValue(xEle, "up_reasondesc_up");
                value.User_UpDate.up_reboot = clsConverter.UPRebootConverter(GetAttributeValue(xEle, "up_reboot"));
                value.User_UpDate.up_before_con = GetAttributeValue(xEle, "up_before_con");
                value.User_UpDate.up_before_str = GetAttributeValue(xEle, "up_before_str");
                value.User_UpDate.up_before_value = GetAttributeValue(xEle, "up_before_value");
                value.User_UpDate.up_install_con = GetAttributeValue(xEle, "up_install_con");
                value.User_UpDate.up_install_str = GetAttributeValue(xEle, "up_install_str");
                value.User_UpDate.up_install_value = GetAttributeValue(xEle, "up_install_value");
                value.User_UpDate.up_uninstall_con = GetAttributeValue(xEle, "up_uninstall_con");
                value.User_UpDate.up_uninstall_str = GetAttributeValue(xEle, "up_uninstall_str");
                value.User_UpDate.up_excep = GetAttributeValue(xEle, "up_excep");
                value.User_UpDate.up_patch = clsConverter.UPPatchConverter(GetAttributeValue(xEle, "up_patch"));
                value.User_UpDate.up_devlang = clsConverter.UPDevlangConverter(GetAttributeValue(xEle, "up_devlang"));
                value.User_UpDate.up_par = GetAttributeValue(xEle, "up_par");
                value.User_UpDate.up_install_check = GetAttributeValue(xEle, "up_install_check");
                // The lower-case attribute name up_realhwid matches the name AddItem writes.
                value.User_UpDate.up_realHwid = GetAttributeValue(xEle, "up_realhwid");
                value.User_UpDate.up_model_name = GetAttributeValue(xEle, "up_model_name");
#endregion
                // Items are gathered first and ordered by type afterwards.
                tempList.Add(value);
            }
            
            // Four passes over the gathered items build the type order, and each pass keeps file
            // order.
            foreach (clsEnum.UpListItem item in tempList)
            {
                if (item.User_UpDate.up_type == clsEnum.UPType.Driver) list.Add(item);
            }
            foreach (clsEnum.UpListItem item in tempList)
            {
                if (item.User_UpDate.up_type == clsEnum.UPType.Firmware) list.Add(item);
            }
            foreach (clsEnum.UpListItem item in tempList)
            {
                if (item.User_UpDate.up_type == clsEnum.UPType.Software) list.Add(item);
            }
            foreach (clsEnum.UpListItem item in tempList)
            {
                if (item.User_UpDate.up_type == clsEnum.UPType.Application) list.Add(item);
            }

            // The list may be shorter than the number of items in the file when some items have a
            // type outside these four.
            return list;
        }

        /// <summary>
        /// UpList Item을 읽는다.
        /// </summary>
        /// <returns></returns>
        public List<clsEnum.UpListItem> GetItems(clsEnum.ItemListType type)
        {
            // The list type is logged by name before the file is read.
            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "clsUpListXml GetItems Item : " + type.ToString());

            IEnumerable<clsEnum.UpListItem> q;

            List<clsEnum.UpListItem> list = new List<clsEnum.UpListItem>();
            // Each case filters the type-ordered result of GetItems(). A list type not handled
            // here leaves the list empty, and the method returns no items.
            switch (type)
            {
                // Select keeps items not yet set up or only version-checked, with priority
                // Optional, Recommend or Suggend, whose setupsrc is exactly "1".
                case clsEnum.ItemListType.Select://WAIT 상태인 드라이버
                    q = Instance.GetItems().Where(item => (item.setup == clsEnum.Setup.NOT_SETUP ||
                                                        item.setup == clsEnum.Setup.VERSION_CHECKED) &&
                                                        (item.User_UpDate.up_priority == clsEnum.UPPriority.Optional ||
                                             item.User_UpDate.up_priority == clsEnum.UPPriority.Recommend
                                             || item.User_UpDate.up_priority == clsEnum.UPPriority.Suggend) &&
                                             item.setupsrc == "1");
                    foreach (var item in q)
                    {
                        list.Add(item);
                    }
                    break;
                // Setup applies the Select condition without the Suggend priority.
                case clsEnum.ItemListType.Setup:
                    q = Instance.GetItems().Where(item => (item.setup == clsEnum.Setup.NOT_SETUP ||
                                                        item.setup == clsEnum.Setup.VERSION_CHECKED) &&
                                                        (item.User_UpDate.up_priority == clsEnum.UPPriority.Optional ||
                                             item.User_UpDate.up_priority == clsEnum.UPPriority.Recommend) &&
                                             item.setupsrc == "1");
                    foreach (var item in q)
                    {
                        list.Add(item);
                    }
                    break;
                // Download keeps items not yet set up or only version-checked whose setupsrc is
                // "1". The Suggend check is made in the loop rather than in the query, so every
                // other priority value is kept.
                case clsEnum.ItemListType.Download:
                    q = Instance.GetItems().Where(item => (item.setup == clsEnum.Setup.NOT_SETUP ||
                                                        item.setup == clsEnum.Setup.VERSION_CHECKED) &&
                                             item.setupsrc == "1");
                    foreach (var item in q)
                    {
                        if (item.User_UpDate.up_priority != clsEnum.UPPriority.Suggend)
                            list.Add(item);
                    }
                    break;
                // Tray keeps items whose install has started or finished, whatever their priority,
                // type or setupsrc.
                case clsEnum.ItemListType.Tray:
                    q = Instance.GetItems().Where(item => item.setup == clsEnum.Setup.INSTALL_STARTED ||
                                                        item.setup == clsEnum.Setup.INSTALLED);
                    foreach (var item in q)
                    {
                        list.Add(item);
                    }
                    break;
                // TrayCountDown uses the same condition as Setup, so both give the same items.
                case clsEnum.ItemListType.TrayCountDown: //Tray List맨처음 Reason Title을 변경
                    q = Instance.GetItems().Where(item => (item.setup == clsEnum.Setup.NOT_SETUP ||
                                                        item.setup == clsEnum.Setup.VERSION_CHECKED) &&
                                                        (item.User_UpDate.up_priority == clsEnum.UPPriority.Optional ||
                                             item.User_UpDate.up_priority == clsEnum.UPPriority.Recommend) &&
                                             item.setupsrc == "1");
                    foreach (var item in q)
                    {
                        list.Add(item);
                    }
                    break;
                // Update keeps items not yet set up or only version-checked whose setupsrc is "1",
                // of any priority.
                case clsEnum.ItemListType.Update://WAIT 상태인 드라이버
                q = Instance.GetItems().Where(item => (item.setup == clsEnum.Setup.NOT_SETUP ||
                                                    item.setup == clsEnum.Setup.VERSION_CHECKED) &&
                                         item.setupsrc == "1");
                    foreach (var item in q)
                    {
                        list.Add(item);
                    }
                    break;
                // PNP keeps every Application item, whatever its setup state or setupsrc.
                case clsEnum.ItemListType.PNP:
                    q = Instance.GetItems().Where(item => item.User_UpDate.up_type == clsEnum.UPType.Application);
                    foreach (var item in q)
                    {
                        list.Add(item);
                    }
                    break;
            }
            
            // Orders the filtered items by seq. Pass atNum collects, in their current order, the
            // items whose seq text equals atNum in plain decimal, for atNum from 0 to 99. The
            // comparison is on text, so "07" or " 7" never match 7. For example, seqs "2", "99"
            // and "1" come out as "1", "2", "99".
            int atNum = 0;
            List<clsEnum.UpListItem> readUpListItems = new List<clsEnum.UpListItem>();

            #region Seq 순서로 읽어온다.
            while (true)
            {
                foreach (var item in list)
                {
                    // Each pass scans the whole list again, which costs up to 100 scans.
                    if (item.seq == atNum.ToString())
                    {
                        readUpListItems.Add(item);
                    }
                }

                // The loop ends as soon as every item is placed; for an empty list that is already
                // true on the first pass.
                if (readUpListItems.Count == list.Count)
                {
                    break;
                }

                // Pass 99 is the last one. Items still unplaced have a seq outside "0" to "99",
                // such as "100", "-1" or "07".
                if (atNum == 99)
                {
                    break;
                }

                atNum++;
            }

            // Unplaced items are appended after the ordered ones, in their filtered order. An item
            // counts as placed when its id matches one already collected.
            if (readUpListItems.Count != list.Count)
            {
                bool isFind = false;
                foreach (var item in list)
                {
                    foreach (var read in readUpListItems)
                    {
                        if (item.id == read.id)
                        {
                            isFind = true;
                            break;
                        }
                    }

                    if(isFind == false)
                        readUpListItems.Add(item);

                    // isFind is reset so that the next item starts unmatched.
                    isFind = false;
                }
            }

            // The final count and each id are logged, in the order returned.
            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "clsUpListXml GetItems Item Count : " + readUpListItems.Count().ToString());

            foreach (var item in readUpListItems)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "clsUpListXml GetItems Item : " + item.id);
            }
            #endregion

            return readUpListItems;
        }

        /// <summary>
        /// UpList Item의 이름으로 검색
        /// </summary>
        /// <returns></returns>
        public clsEnum.UpListItem GetItem(string name, string hwid)
        {
            // Loads without checking that the file exists and without the lock, so a missing file
            // makes Load throw.
            XDocument doc = XDocument.Load(clsGlobal.FILE_UPLIST);
            List<clsEnum.UpListItem> list = new List<clsEnum.UpListItem>();

            // Matches on up_typemodel equal to name and on hwid being one of the comma-separated
            // entries of up_typevds. Both comparisons are exact, with no trimming: with up_typevds
            // "A,B" the hwid "B" matches, but with "A, B" the entries are "A" and " B", so "B"
            // does not. An item without a db child makes the query throw.
            var q = from item in doc.Descendants("item")
                    where GetAttributeValue(item.Element("db").Element("user_update"), "up_typemodel") == name
                        && GetAttributeValue(item.Element("db").Element("user_update"), "up_typevds").Split(',').Contains(hwid)
                    select item;

            // When no item matches, the caller gets this new value with default fields rather than
            // null.
            clsEnum.UpListItem value = new clsEnum.UpListItem();
            foreach (XElement item in q)
            {
                value.id = GetAttributeValue(item, "id");
                value.setupselect = clsConverter.SetupSelectConverter(GetAttributeValue(item, "setupselect"));
                value.download = clsConverter.DownloadedConverter(GetAttributeValue(item, "download"));
                value.runsetup = clsConverter.RunSetupConverter(GetAttributeValue(item, "runsetup"));
                value.setup = clsConverter.SetupConverter(GetAttributeValue(item, "setup"));
                value.hide = clsConverter.HideConverter(GetAttributeValue(item, "hide"));
                value.seq = (string.IsNullOrEmpty(GetAttributeValue(item, "seq")) == true ? "99" : GetAttributeValue(item, "seq"));
                value.setupsrc = GetAttributeValue(item, "setupsrc");
                value.filesrc = clsConverter.FileSrcConverter(GetAttributeValue(item, "filesrc"));

                XElement xEle = item.Element("db").Element("user_update");

                #region USER_UPDATE ATTRIBUTE
                value.User_UpDate.up_os = GetAttributeValue(xEle, "up_os");
                value.User_UpDate.up_sn = GetAttributeValue(xEle, "up_sn");
                value.User_UpDate.up_date = GetAttributeValue(xEle, "up_date");
                value.User_UpDate.up_listid = GetAttributeValue(xEle, "up_listid");
                value.User_UpDate.up_model = GetAttributeValue(xEle, "up_model");
                value.User_UpDate.up_model_sysid = GetAttributeValue(xEle, "up_model_sysid");
                value.User_UpDate.up_modelver = GetAttributeValue(xEle, "up_modelver");
                value.User_UpDate.up_type = clsConverter.UPTypeConverter(GetAttributeValue(xEle, "up_type"));
                value.User_UpDate.up_typemodel = GetAttributeValue(xEle, "up_typemodel");
                value.User_UpDate.up_typedesc = GetAttributeValue(xEle, "up_typedesc");
                value.User_UpDate.up_class = GetAttributeValue(xEle, "up_class");
                value.User_UpDate.up_typever = GetAttributeValue(xEle, "up_typever");
                value.User_UpDate.up_typever_field = GetAttributeValue(xEle, "up_typever_field");
                value.User_UpDate.up_typevds = GetAttributeValue(xEle, "up_typevds");
                value.User_UpDate.up_priority = clsConverter.UPPriorityConverter(GetAttributeValue(xEle, "up_priority"));
                value.User_UpDate.up_condition = GetAttributeValue(xEle, "up_condition");
                value.User_UpDate.up_lang = GetAttributeValue(xEle, "up_lang");
                value.User_UpDate.up_comtype = GetAttributeValue(xEle, "up_comtype");
                value.User_UpDate.up_setuptype = clsConverter.UPSetuptypeConverter(GetAttributeValue(xEle, "up_setuptype"));
                value.User_UpDate.up_setupinf = GetAttributeValue(xEle, "up_setupinf");
                value.User_UpDate.up_silent = clsConverter.UPSilenttypeConverter(GetAttributeValue(xEle, "up_silent"));
                value.User_UpDate.up_silent_par = GetAttributeValue(xEle, "up_silent_par");
                value.User_UpDate.up_silent_uppar = GetAttributeValue(xEle, "up_silent_uppar");
                value.User_UpDate.up_exename = GetAttributeValue(xEle, "up_exename");
                value.User_UpDate.up_filename = GetAttributeValue(xEle, "up_filename");
                value.User_UpDate.up_filepath = GetAttributeValue(xEle, "up_filepath");
                value.User_UpDate.up_filesize = GetAttributeValue(xEle, "up_filesize");
                value.User_UpDate.up_reasontitle = GetAttributeValue(xEle, "up_reasontitle");
                value.User_UpDate.up_reasondesc = GetAttributeValue(xEle, "up_reasondesc");
                value.User_UpDate.up_reasondesc_up = GetAttributeValue(xEle, "up_reasondesc_up");
                value.User_UpDate.up_reboot = clsConverter.UPRebootConverter(GetAttributeValue(xEle, "up_reboot"));
                value.User_UpDate.up_before_con = GetAttributeValue(xEle, "up_before_con");
                value.User_UpDate.up_before_str = GetAttributeValue(xEle, "up_before_str");
                value.User_UpDate.up_before_value = GetAttributeValue(xEle, "up_before_value");
                value.User_UpDate.up_install_con = GetAttributeValue(xEle, "up_install_con");
                value.User_UpDate.up_install_str = GetAttributeValue(xEle, "up_install_str");
                value.User_UpDate.up_install_value = GetAttributeValue(xEle, "up_install_value");
                value.User_UpDate.up_uninstall_con = GetAttributeValue(xEle, "up_uninstall_con");
                value.User_UpDate.up_uninstall_str = GetAttributeValue(xEle, "up_uninstall_str");
                value.User_UpDate.up_excep = GetAttributeValue(xEle, "up_excep");
                value.User_UpDate.up_patch = clsConverter.UPPatchConverter(GetAttributeValue(xEle, "up_patch"));
                value.User_UpDate.up_devlang = clsConverter.UPDevlangConverter(GetAttributeValue(xEle, "up_devlang"));
                value.User_UpDate.up_par = GetAttributeValue(xEle, "up_par");
                value.User_UpDate.up_install_check = GetAttributeValue(xEle, "up_install_check");
                value.User_UpDate.up_realHwid = GetAttributeValue(xEle, "up_realhwid");
                value.User_UpDate.up_model_name = GetAttributeValue(xEle, "up_model_name");
                #endregion

                // Only the first match in file order is returned.
                return value;
            }

            return value;
        }

        /// <summary>
        /// UpList Item의 이름으로 검색
        /// </summary>
        /// <returns></returns>
        public List<clsEnum.UpListItem> GetItems(string name)
        {
            // Returns every item whose up_typemodel equals name, in file order, with no type
            // grouping or seq ordering. It loads without the lock and does not create a missing
            // file.
            XDocument doc = XDocument.Load(clsGlobal.FILE_UPLIST);
            List<clsEnum.UpListItem> list = new List<clsEnum.UpListItem>();

            // The comparison with name is exact and case-sensitive; an item without a db child
            // makes the query throw.
            var q = from item in doc.Descendants("item")
                    where GetAttributeValue(item.Element("db").Element("user_update"), "up_typemodel") == name
                    select item;

            clsEnum.UpListItem value;
            foreach (XElement item in q)
            {
                // A new value per match keeps the list entries independent.
                value = new clsEnum.UpListItem();
                value.id = GetAttributeValue(item, "id");
                value.setupselect = clsConverter.SetupSelectConverter(GetAttributeValue(item, "setupselect"));
                value.download = clsConverter.DownloadedConverter(GetAttributeValue(item, "download"));
                value.runsetup = clsConverter.RunSetupConverter(GetAttributeValue(item, "runsetup"));
                value.setup = clsConverter.SetupConverter(GetAttributeValue(item, "setup"));
                value.hide = clsConverter.HideConverter(GetAttributeValue(item, "hide"));
                value.seq = (string.IsNullOrEmpty(GetAttributeValue(item, "seq")) == true ? "99" : GetAttributeValue(item, "seq"));
                value.setupsrc = GetAttributeValue(item, "setupsrc");
                value.filesrc = clsConverter.FileSrcConverter(GetAttributeValue(item, "filesrc"));

                XElement xEle = item.Element("db").Element("user_update");

                #region USER_UPDATE ATTRIBUTE
                value.User_UpDate.up_os = GetAttributeValue(xEle, "up_os");
                value.User_UpDate.up_sn = GetAttributeValue(xEle, "up_sn");
                value.User_UpDate.up_date = GetAttributeValue(xEle, "up_date");
                value.User_UpDate.up_listid = GetAttributeValue(xEle, "up_listid");
                value.User_UpDate.up_model = GetAttributeValue(xEle, "up_model");
                value.User_UpDate.up_model_sysid = GetAttributeValue(xEle, "up_model_sysid");
                value.User_UpDate.up_modelver = GetAttributeValue(xEle, "up_modelver");
                value.User_UpDate.up_type = clsConverter.UPTypeConverter(GetAttributeValue(xEle, "up_type"));
                value.User_UpDate.up_typemodel = GetAttributeValue(xEle, "up_typemodel");
                value.User_UpDate.up_typedesc = GetAttributeValue(xEle, "up_typedesc");
                value.User_UpDate.up_class = GetAttributeValue(xEle, "up_class");
                value.User_UpDate.up_typever = GetAttributeValue(xEle, "up_typever");
                value.User_UpDate.up_typever_field = GetAttributeValue(xEle, "up_typever_field");
                value.User_UpDate.up_typevds = GetAttributeValue(xEle, "up_typevds");
                value.User_UpDate.up_priority = clsConverter.UPPriorityConverter(GetAttributeValue(xEle, "up_priority"));
                value.User_UpDate.up_condition = GetAttributeValue(xEle, "up_condition");
                value.User_UpDate.up_lang = GetAttributeValue(xEle, "up_lang");
                value.User_UpDate.up_comtype = GetAttributeValue(xEle, "up_comtype");
                value.User_UpDate.up_setuptype = clsConverter.UPSetuptypeConverter(GetAttributeValue(xEle, "up_setuptype"));
                value.User_UpDate.up_setupinf = GetAttributeValue(xEle, "up_setupinf");
                value.User_UpDate.up_silent = clsConverter.UPSilenttypeConverter(GetAttributeValue(xEle, "up_silent"));
                value.User_UpDate.up_silent_par = GetAttributeValue(xEle, "up_silent_par");
                value.User_UpDate.up_silent_uppar = GetAttributeValue(xEle, "up_silent_uppar");
                value.User_UpDate.up_exename = GetAttributeValue(xEle, "up_exename");
                value.User_UpDate.up_filename = GetAttributeValue(xEle, "up_filename");
                value.User_UpDate.up_filepath = GetAttributeValue(xEle, "up_filepath");
                value.User_UpDate.up_filesize = GetAttributeValue(xEle, "up_filesize");
                value.User_UpDate.up_reasontitle = GetAttributeValue(xEle, "up_reasontitle");
                value.User_UpDate.up_reasondesc = GetAttributeValue(xEle, "up_reasondesc");
                value.User_UpDate.up_reasondesc_up = GetAttributeValue(xEle, "up_reasondesc_up");
                value.User_UpDate.up_reboot = clsConverter.UPRebootConverter(GetAttributeValue(xEle, "up_reboot"));
                value.User_UpDate.up_before_con = GetAttributeValue(xEle, "up_before_con");
                value.User_UpDate.up_before_str = GetAttributeValue(xEle, "up_before_str");
                value.User_UpDate.up_before_value = GetAttributeValue(xEle, "up_before_value");
                value.User_UpDate.up_install_con = GetAttributeValue(xEle, "up_install_con");
                value.User_UpDate.up_install_str = GetAttributeValue(xEle, "up_install_str");
                value.User_UpDate.up_install_value = GetAttributeValue(xEle, "up_install_value");
                value.User_UpDate.up_uninstall_con = GetAttributeValue(xEle, "up_uninstall_con");
                value.User_UpDate.up_uninstall_str = GetAttributeValue(xEle, "up_uninstall_str");
                value.User_UpDate.up_excep = GetAttributeValue(xEle, "up_excep");
                value.User_UpDate.up_patch = clsConverter.UPPatchConverter(GetAttributeValue(xEle, "up_patch"));
                value.User_UpDate.up_devlang = clsConverter.UPDevlangConverter(GetAttributeValue(xEle, "up_devlang"));
                value.User_UpDate.up_par = GetAttributeValue(xEle, "up_par");
                value.User_UpDate.up_install_check = GetAttributeValue(xEle, "up_install_check");
                value.User_UpDate.up_realHwid = GetAttributeValue(xEle, "up_realhwid");
                value.User_UpDate.up_model_name = GetAttributeValue(xEle, "up_model_name");
                #endregion

                // Each match is added, so items that share a type model are all returned.
                list.Add(value);
            }

            return list;
        }

        /// <summary>
        /// Returns the attribute's text, or "" when the element or the attribute is missing, so
        /// readers never get null from it and a missing user_update yields empty fields. The catch
        /// turns any other exception from the lookup into "" as well.
        /// </summary>
        string GetAttributeValue(XElement element, string att)
        {
            try
            {
                if (element == null || element.Attribute(att) == null)
                    return "";

                return element.Attribute(att).Value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Removes the first item whose trimmed id equals item.id, or, for an item without an id,
        /// whose up_typemodel, trimmed and in upper case, equals item.User_UpDate.up_typemodel.
        /// Because the stored value is upper-cased, a caller's up_typemodel can only match if it
        /// is also upper case. Any later items that would also match stay in the file.
        /// </summary>
        public void RemoveItem(clsEnum.UpListItem item)
        {
            // Same lock as the other write methods, so a removal cannot interleave with an add or
            // a state change in this process.
            lock (clsGlobal.FILE_UPLIST)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The whole file is read again, so the removal works on the latest saved items.
                xmlDoc.Load(clsGlobal.FILE_UPLIST);
                XmlNode rootNode = xmlDoc.SelectSingleNode("root");

                XmlNode delNode;
                // ChildNodes holds only direct children of root, including non-element nodes such
                // as comments.
                foreach (XmlNode xNode in rootNode.ChildNodes)
                {
                    // Non-element nodes and elements with other names are skipped.
                    if (xNode.Name == "item")
                    {
                        // Each item must have an "id" attribute and "db/user_update" with
                        // "up_typemodel", or this check throws. The type model decides only when the
                        // caller's item has no id.
                        if (xNode.Attributes["id"].Value.Trim() == item.id || (string.IsNullOrEmpty(item.id) && xNode.SelectSingleNode("db/user_update").Attributes["up_typemodel"].Value.ToUpperInvariant().Trim() == item.User_UpDate.up_typemodel))
                        {
                            // The parent is root, since only root's children are visited.
                            delNode = xNode.ParentNode;
                            delNode.RemoveChild(xNode);
                            // Stopping right after the removal ends the enumeration of ChildNodes,
                            // which the removal has just changed, and limits the call to one item.
                            break;
                        }
                    }
                }

                // The document is saved even when nothing matched, rewriting the file with
                // unchanged content.
                xmlDoc.Save(clsGlobal.FILE_UPLIST);
            }
        }
        #endregion
    }
}
