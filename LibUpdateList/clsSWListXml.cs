/*
 * Reads a software-list XML file once, when the singleton is first created, and builds per-model
 * install lists of drivers, software, updates or notices from it. GetSetupList picks the pair of
 * lookups for a pool type, then puts the model's default-selected items first and appends the
 * model's own items after them. Default items come from the comma-separated names in the DEFAULT
 * element of the first LIST whose SYSNAME includes the model. Those names are matched against a
 * pool read from the LISTs tagged ALL. Every list lookup goes through GetSWListDetector, which
 * turns each DETECT element into an SWListItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LibGlobal;

namespace LibUpdateList
{
    public class clsSWListXml
    {
        /// <summary>
        /// Built by the static initializer, so the XML file is loaded the first time the class is
        /// used. The private constructor allows no other instance, so later changes to the file on
        /// disk are not seen.
        /// </summary>
        public static clsSWListXml Instance = new clsSWListXml();

        /// <summary>
        /// The parsed document shared by every lookup; after the constructor it is only read, never
        /// reassigned.
        /// </summary>
        private XDocument swListXml;

        private clsSWListXml()
        {
            swListXml = XDocument.Load(clsGlobal.FILE_SWLIST8);
        }

        /// <summary>
        /// 설치리스트를 시스템명으로 가져옴
        /// </summary>
        /// <param name="modelName">시스템명</param>
        /// <param name="type">ALL 리스트 TYPE</param>
        /// <returns>설치리스트</returns>
        public List<clsEnum.SWListItem> GetSetupList(string modelName, clsEnum.PoolType type)
        {
            try
            {
                List<clsEnum.SWListItem> DefaultList, list;

                // Each branch fills both lists from the same model name. Any PoolType other than
                // DRIVER, SOFTWARE or UPDATE falls through to the notice lists.
                switch (type) // Type의 List를 불러옴
                {
                    case clsEnum.PoolType.DRIVER:
                        DefaultList = GetDefaultDriverList(modelName);
                        list = GetDriverList(modelName);
                        break;
                    case clsEnum.PoolType.SOFTWARE:
                        DefaultList = GetDefaultSoftwareList(modelName);
                        list = GetSoftwareList(modelName);
                        break;
                    case clsEnum.PoolType.UPDATE:
                        DefaultList = GetDefaultUpdateList(modelName);
                        list = GetUpdateList(modelName);
                        break;
                    default:
                        DefaultList = GetDefaultNoticeList(modelName);
                        list = GetNoticeList(modelName);
                        break;
                }

                if (DefaultList == null) // 기본적으로 선택/미선택 리스트가 없는 경우 전체 선택으로 보냄
                    return list;

                // Defaults stay first and the model's items follow in document order. Nothing
                // removes repeats, so an item present both in the ALL pool's defaults and under
                // the model's own element shows up twice.
                foreach (var item in list) // 기본 리스트에 나머지 항목 추가
                    DefaultList.Add(item);

                return DefaultList;
            }
            catch (Exception err)
            {
                // Any failure, including a rethrow from GetSWListDetector, is logged and turns
                // into an empty list, so callers never get an exception from this method.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetSetupList : " + err.ToString());
                return new List<clsEnum.SWListItem>();
            }
        }

        /// <summary>
        /// 드라이버 기본선택 리스트 가져오기
        /// </summary>
        /// <param name="model">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetDefaultDriverList(string model)
        {
            List<clsEnum.SWListItem> DefaultList = new List<clsEnum.SWListItem>();
            // Null here means no LIST matched the model, or the matching LIST lacks a DRIVER
            // element or its DEFAULT child. Either way the method returns an empty list rather
            // than null.
            string[] defaultSetupList = GetDefaultSetupList(model, "DRIVER");
            if (defaultSetupList == null) return new List<clsEnum.SWListItem>();
            List<clsEnum.SWListItem> list = new List<clsEnum.SWListItem>();
            // Default names are looked up in the LISTs whose SYSNAME includes ALL, read from their
            // DRVLIST element rather than DRIVER.
            list = GetDriverList("ALL");

            // Output order follows the DEFAULT text, not the XML. Every pool item with a matching
            // name is added, so a name that occurs twice in the pool yields two entries. Names are
            // compared exactly: DEFAULT text "A, B" splits into "A" and " B", and the leading
            // space keeps " B" from matching an item named "B".
            foreach(string temp in defaultSetupList)
            {
                var query = from item in list
                            where item.NAME == temp //string타입 리스트
                            select item;
                foreach(var item in query)
                {
                    DefaultList.Add(item);
                }
            }
            return DefaultList;
        }

        /// <summary>
        /// 드라이버 설치리스트 가져오기
        /// </summary>
        /// <param name="modelName">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetDriverList(string modelName)
        {
            // The ALL pool sits under DRVLIST, while a real model's drivers sit under DRIVER;
            // GetDefaultDriverList depends on this split.
            if (modelName == "ALL")
                return GetSWListDetector(modelName, "DRVLIST");
            return GetSWListDetector(modelName, "DRIVER");
        }

        /// <summary>
        /// 소프트웨어 기본선택 리스트 가져오기
        /// </summary>
        /// <param name="model">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetDefaultSoftwareList(string model)
        {
            List<clsEnum.SWListItem> DefaultList = new List<clsEnum.SWListItem>();
            // Null when no LIST matches or the SOFTWARE/DEFAULT element is missing; this gives an
            // empty list.
            string[] defaultSetupList = GetDefaultSetupList(model, "SOFTWARE");
            if (defaultSetupList == null) return new List<clsEnum.SWListItem>();
            List<clsEnum.SWListItem> list = new List<clsEnum.SWListItem>();
            // The software pool for defaults is read from the SWLIST element of the ALL lists.
            list = GetSoftwareList("ALL");

            // Like the driver version, every pool item with a matching name is added, in DEFAULT
            // order, with no trimming of names.
            foreach (string temp in defaultSetupList)
            {
                var query = from item in list
                            where item.NAME == temp //string타입 리스트
                            select item;
                foreach (var item in query)
                {
                    DefaultList.Add(item);
                }
            }
            return DefaultList;
        }

        /// <summary>
        /// 소프트웨어 설치리스트 가져오기
        /// </summary>
        /// <param name="modelName">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetSoftwareList(string modelName)
        {
            // "ALL" maps to SWLIST and any other model maps to SOFTWARE, matching the pool used by
            // GetDefaultSoftwareList.
            if (modelName == "ALL")
                return GetSWListDetector(modelName, "SWLIST");
            return GetSWListDetector(modelName, "SOFTWARE");
        }

        /// <summary>
        /// 업데이트 기본선택 리스트 가져오기
        /// </summary>
        /// <param name="model">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetDefaultUpdateList(string model)
        {
            List<clsEnum.SWListItem> DefaultList = new List<clsEnum.SWListItem>();
            string[] defaultSetupList = GetDefaultSetupList(model, "UPDATE");
            if (defaultSetupList == null) return new List<clsEnum.SWListItem>();
            List<clsEnum.SWListItem> list = new List<clsEnum.SWListItem>();
            // Updates have no separate pool element, so the ALL lookup reads the UPDATE element of
            // the ALL lists.
            list = GetUpdateList("ALL");

            foreach (string temp in defaultSetupList)
            {
                // The break keeps only the first pool item for each default name, so a repeated
                // pool name yields one entry here, unlike the driver and software versions.
                foreach (var item in list)
                {
                    if (temp == item.NAME)
                    {
                        DefaultList.Add(item);
                        break;
                    }
                }
            }
            return DefaultList;
        }

        /// <summary>
        /// 업데이트 설치리스트 가져오기
        /// </summary>
        /// <param name="modelName">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetUpdateList(string modelName)
        {
            return GetSWListDetector(modelName, "UPDATE");
        }

        /// <summary>
        /// 공지사항 기본선택 리스트 가져오기
        /// </summary>
        /// <param name="model">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetDefaultNoticeList(string model)
        {
            List<clsEnum.SWListItem> DefaultList = new List<clsEnum.SWListItem>();
            string[] defaultSetupList = GetDefaultSetupList(model, "NOTICE");
            if (defaultSetupList == null) return new List<clsEnum.SWListItem>();
            List<clsEnum.SWListItem> list = new List<clsEnum.SWListItem>();
            // Like updates, notices read the NOTICE element of the ALL lists as their pool.
            list = GetNoticeList("ALL");

            foreach (string temp in defaultSetupList)
            {
                // Only the first pool item per default name is taken, because of the break below.
                foreach (var item in list)
                {
                    if (temp == item.NAME)
                    {
                        DefaultList.Add(item);
                        break;
                    }
                }
            }
            return DefaultList;
        }

        /// <summary>
        /// 공지사항 설치리스트 가져오기
        /// </summary>
        /// <param name="modelName">모델명</param>
        /// <returns></returns>
        public List<clsEnum.SWListItem> GetNoticeList(string modelName)
        {
            return GetSWListDetector(modelName, "NOTICE");
        }

        /// <summary>
        /// 리스트를 파싱
        /// </summary>
        /// <param name="model">모델명</param>
        /// <param name="type">드라이버, 소프트웨어, 업데이트, 공지사항</param>
        /// <returns></returns>
        private List<clsEnum.SWListItem> GetSWListDetector(string model, string type)
        {
            try
            {
                var root = swListXml.Element("LISTS");

                List<clsEnum.SWListItem> list = new List<clsEnum.SWListItem>();

                // SYSNAME is split on commas and matched exactly, so "M1,M2" matches model "M2"
                // but "M1, M2" does not. A LIST with no SYSNAME attribute throws when this query
                // is enumerated. Descendants finds LIST elements at any depth, not only under
                // LISTS.
                var targetList = from item in swListXml.Descendants("LIST")
                                 where item.Attribute("SYSNAME").Value.Split(',').Contains(model)
                                 select item;

                foreach (var targetGroup in targetList)
                {
                    // Every matching LIST contributes, in document order. If a matching LIST has
                    // no child named by type, Element returns null and the call throws, which
                    // aborts the whole lookup.
                    var detectItems = from detect in targetGroup.Element(type).Descendants("DETECT")
                                      select detect;
                    foreach (var item in detectItems)
                    {
                        // NAME is the DETECT element's text content. Each absent attribute becomes
                        // an empty string through GetValue.
                        list.Add(
                            new clsEnum.SWListItem()
                            {
                                NAME = item.Value,
                                OS = GetValue(item, "OS"),
                                TYPE = GetValue(item, "TYPE"),
                                LANG = GetValue(item, "LANG"),
                                MODEL = GetValue(item, "MODEL"),
                                SSID = GetValue(item, "SSID"),
                                MODEL_NAME = GetValue(item, "MODEL_NAME"),
                                COMTYPE = GetValue(item, "COMTYPE"),
                                BEFORE_CON = GetValue(item, "BEFORE_CON"),
                                BEFORE_STR = GetValue(item, "BEFORE_STR"),
                                BEFORE_VALUE = GetValue(item, "BEFORE_VALUE")
                            }
                        );
                    }
                }

                return list;
            }
            catch (Exception err)
            {
                // The original exception is wrapped as text: callers see a plain Exception whose
                // message holds the original type, message and stack trace.
                throw new Exception(err.ToString());
            }
        }

        /// <summary>
        /// 설치리스트에 대한 기본 선택여부를 문자열배열로 return
        /// </summary>
        /// <param name="model">모델명</param>
        /// <param name="type">driver, software, update, notice</param>
        /// <returns></returns>
        private string[] GetDefaultSetupList(string model, string type)
        {
            try
            {
                var root = swListXml.Element("LISTS");

                var targetList = from item in swListXml.Descendants("LIST")
                                 where item.Attribute("SYSNAME").Value.Split(',').Contains(model)
                                 select item;
                // Only the first LIST that matches the model is used for defaults, even though
                // GetSWListDetector joins every matching LIST.
                foreach (var targetGroup in targetList) // 모델명에 해당되는 리스트
                    return targetGroup.Element(type).Element("DEFAULT").Value.Split(',');
                // Reached only when no LIST matches; callers treat null as having no defaults.
                return null;
            }
            catch
            {
                // A missing type element, a missing DEFAULT element, or a LIST without SYSNAME
                // that is reached before a match all end here. They cannot be told apart from a
                // model with no match.
                return null;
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
                // A null element or an absent attribute gives an empty string, so callers never
                // have to check for null.
                if (element == null || element.Attribute(attribute) == null)
                    return "";
                return element.Attribute(attribute).Value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 모델명에 해당하는 리스트인지 체크
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool CheckModelName(string model, string[] list)
        {
            // Exact, case-sensitive comparison, the same rule the SYSNAME queries apply through
            // Contains. A null list throws.
            foreach (var item in list)
                if (item.Equals(model)) return true;
            return false;
        }
    }
}
