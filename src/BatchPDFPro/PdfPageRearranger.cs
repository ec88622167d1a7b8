using System.Collections.Generic;
using iTextSharp.text.pdf;

namespace BatchPDFPro
{
    static class PdfPageRearranger
    {
        private static string GetPageString(Dictionary<string, object> map, Dictionary<string, string> destinations)
        {
            string page = map.ContainsKey("Page") ? (string) map["Page"] : null;

            string named = map.ContainsKey("Named") ? (string) map["Named"] : null;

            if (page == null && named != null)
            {
                page = destinations[named];
            }
            return page;
        }

        private static int GetPageNo(ref string page)
        {
            var pageNo = 0;

            if (!string.IsNullOrEmpty(page))
            {
                page = page.Trim();
                var spaceIndex = page.IndexOf(' ');
                if (spaceIndex < 0)
                {
                    int.TryParse(page, out pageNo);
                }
                else
                {
                    int.TryParse(page.Substring(0, spaceIndex), out pageNo);
                    page = page.Substring(spaceIndex);
                }
            }
            return pageNo;
        }

        /// <summary>
        /// 1 --- keep
        /// 0 --- remove
        /// </summary>
        private static bool CheckHit(
            Dictionary<string, object> map,
            Dictionary<string, string> destinations,
            int from,
            int to)
        {
            var name = "Action";
            if (!map.ContainsKey(name))
                return true;
            var result = true;
            if ("GoTo".Equals(map[name]))
            {
                var page = GetPageString(map, destinations);
                if (page != null)
                {
                    var pageNo = GetPageNo(ref page);
                    if (pageNo < from || pageNo > to)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// @return [key:destination,value:page](including both new 1.5 format and old 1.4 format) 
        /// </summary>
        public static Dictionary<string, string> GetNamedDestinations(PdfReader reader)
        {
            Dictionary<string, string> map =
                SimpleNamedDestination.GetNamedDestination(reader, false);
            Dictionary<string, string> map2 =
                SimpleNamedDestination.GetNamedDestination(reader, true);

            foreach (KeyValuePair<string, string> entry in map2)
            {
                map.Add(entry.Key, entry.Value);
            }
            return map;
        }

        private static void ShiftBookmarkNode(
            ref Dictionary<string, object> node,
            Dictionary<string, string> destinations,
            int shiftOffset)
        {
            var page = GetPageString(node, destinations);
            var pageNo = GetPageNo(ref page);
            if (pageNo == 0)
                return;
            pageNo += shiftOffset;
            node["Page"] = pageNo + page;
            node.Remove("Named");
        }

        public static IList<Dictionary<string, object>> ProcessBookmarks(
            IList<Dictionary<string, object>> list,
            Dictionary<string, string> destinations,
            int from,
            int to,
            int shiftOffset)
        {
            if (list == null)
                return null;

            var deleteCount = 0;
            var totalCount = list.Count;
            for (var i = 0; i < totalCount; i++)
            {
                var globalIndex = i + deleteCount;
                var node = list[globalIndex];

                var hit = CheckHit(node, destinations, from, to);
                IList<Dictionary<string, object>> kids =
                    node.ContainsKey("Kids") ? (IList<Dictionary<string, object>>) node["Kids"] : null;
                if (kids != null)
                    node["Kids"] = ProcessBookmarks(kids, destinations, from, to, shiftOffset);

                if (!hit)
                {
                    list.RemoveAt(globalIndex);
                    deleteCount--;

                    if (kids != null && kids.Count > 0)
                    {
                        var tmpIndex = globalIndex;
                        foreach (var kid in kids)
                        {
                            list.Insert(tmpIndex, kid);
                            tmpIndex++;
                        }
                        deleteCount += kids.Count;
                    }
                }
                else
                {
                    ShiftBookmarkNode(ref node, destinations, shiftOffset);
                }
            }
            return list;
        }

        public static void AddPages(PdfReader reader, PdfCopy writer)
        {
            AddPages(reader, writer, 1, reader.NumberOfPages);
        }

        public static void AddPages(PdfReader reader, PdfCopy writer, int from, int to)
        {
            var step = from <= to ? 1 : -1;
            var index = from - step;
            while (index != to)
            {
                var i = writer.GetImportedPage(reader, index + step);
                writer.AddPage(i);
                index += step;
            }
        }
    }
}
