using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace TeltaDex
{
	internal static class PdfPageRearranger
	{
		private static string GetPageString(Dictionary<string, object> map, Dictionary<string, string> destinations)
		{
			var page = map.ContainsKey("Page") ? (string)map["Page"] : null;
			var named = map.ContainsKey("Named") ? (string)map["Named"] : null;

			if (page == null && named != null)
			{
				page = destinations[named];
			}

			return page;
		}

		private static int GetPageNo(ref string page)
		{

			int res = 0;

			if (!string.IsNullOrEmpty(page))
			{
				page = page.Trim();

				int i = page.IndexOf(' ');

				if (i < 0)
				{
					int.TryParse(page, out res);
				}
				else
				{
					int.TryParse(page.Substring(0, i), out res);
					page = page.Substring(i);
				}
			}

			return res;
		}

		private static bool CheckHit(Dictionary<string, object> map, Dictionary<string, string> destinations, int from, int to)
		{
			const string action = "Action";

			if (!map.ContainsKey(action))
			{
				// It is not a jump
				return true;
			}

			var result = true;

			if (("GoTo").Equals(map[action]))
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

		public static Dictionary<string, string> GetNamedDestinations(PdfReader reader)
		{
			Dictionary<string, string> res = SimpleNamedDestination.GetNamedDestination(reader, false);
			Dictionary<string, string> b = SimpleNamedDestination.GetNamedDestination(reader, true);

			foreach (KeyValuePair<string, string> dic in b)
			{
				res.Add(dic.Key, dic.Value);
			}

			return res;
		}

		private static void ShiftBookmarkNode(ref Dictionary<string, object> node, Dictionary<string, string> destinations, int shiftOffset)
		{
			var page = GetPageString(node, destinations);

			var no = GetPageNo(ref page);

			if (no == 0)
			{
				return;
			}

			no += shiftOffset;

			node["Page"] = no + page;
			node.Remove("Named");
		}

		public static IList<Dictionary<string, object>> ProcessBookmarks(IList<Dictionary<string, object>> list,
			Dictionary<string, string> destinations, int from, int to, int shiftOffset)
		{
			if (list == null)
			{
				return null;
			}

			var offset = 0;
			var count = list.Count;

			for (var i = 0; i < count; i++)
			{
				var j = i + offset;
				var dic = list[j];

				var hit = CheckHit(dic, destinations, from, to);
				var nextLevel = dic.ContainsKey("Kids") ? (IList<Dictionary<string, object>>)dic["Kids"] : null;

				if (nextLevel != null)
				{
					dic["Kids"] = ProcessBookmarks(nextLevel, destinations, from, to, shiftOffset);
				}

				if (!hit)
				{
					list.RemoveAt(j);
					offset--;

					// Add children to parent level
					if (nextLevel != null && nextLevel.Count > 0)
					{
						var k = j;

						foreach (Dictionary<string, object> child in nextLevel)
						{
							list.Insert(k, child);
							k++;
						}

						offset += nextLevel.Count;
					}
				}
				else
				{
					ShiftBookmarkNode(ref dic, destinations, shiftOffset);
				}
			}

			return list;
		}

		public static void AddPages(PdfReader reader, PdfCopy writer)
		{
			AddPages(reader, writer, 1, reader.NumberOfPages);
		}

		/// <param name="from">Including</param>
		/// <param name="to">Including</param>
		public static void AddPages(PdfReader reader, PdfCopy writer, int from, int to)
		{
			// Is it ascending?
			var step = (from <= to) ? 1 : -1;
			
			var index = from - step;
			while (index != to)
			{
				writer.AddPage(writer.GetImportedPage(reader, index + step));

				// Next position
				index += step;
			}
		}
	}
}
