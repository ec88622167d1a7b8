using System;
using System.Collections.Generic;
using System.util;
using iTextSharp.text.pdf;

namespace BatchPDFPro.Actors
{
	/// <summary>
	/// Bookmark helpers for copying a page range into a new PDF. Bookmarks are iTextSharp
	/// SimpleBookmark maps keyed by "Action", "Page", "Named" and "Kids".
	/// </summary>
	internal static class PdfPageRearranger
	{
		static string GetPageString(INullValueDictionary<String, Object> map, Dictionary<String, String> destinations)
		{
			String page = (map.ContainsKey("Page") ? (String)map["Page"] : null);

			String named = (map.ContainsKey("Named") ? (String)map["Named"] : null);

			// An explicit "Page" wins over "Named". A name absent from destinations throws
			// KeyNotFoundException.
			if (page == null && named != null)
				page = destinations[named];
			return page;
		}

		/// <summary>
		/// Returns the leading page number and leaves the rest, with its leading space, in page.
		/// For "5 /Fit" it returns 5 and page becomes " /Fit". Empty or unparsable text gives 0.
		/// </summary>
		static int GetPageNo(ref string page)
		{
			int pageInt = 0;
			if (!String.IsNullOrEmpty(page))
			{
				page = page.Trim();
				int spacePos = page.IndexOf(' ');
				if (spacePos < 0)
				{ // whole string is something like "15", "17"
					Int32.TryParse(page, out pageInt);
				}
				else
				{
					Int32.TryParse(page.Substring(0, spacePos), out pageInt);
					page = page.Substring(spacePos);
				}
			}
			return pageInt;
		}

		/// <summary>
		/// Bookmarks with no action, or with any action but GoTo, are always kept. A GoTo is
		/// dropped when its page is outside from..to, and an unparsable page counts as 0.
		/// </summary>
		static Boolean CheckHit(INullValueDictionary<string, object> map, Dictionary<string, string> destinations, int from, int to)
		{
			Boolean keep = true;
			String action = "Action";
			if (!map.ContainsKey(action))
				//text bookmark
				return true;

			if ("GoTo".Equals(map[action]))
			{
				String page = GetPageString(map, destinations);
				if (page != null)
				{
					int pageNo = GetPageNo(ref page);
					if (pageNo < from || pageNo > to)
					{
						keep = false;
					}
				}
			}
			return keep;
		}

		/// <summary>
		/// A name present in both lookups makes Add throw.
		/// </summary>
		public static Dictionary<String, String> GetNamedDestinations(PdfReader reader)
		{
			Dictionary<String, String> outVal = new Dictionary<String, String>(SimpleNamedDestination.GetNamedDestination(reader, false));
			foreach (KeyValuePair<string, string> kvp in SimpleNamedDestination.GetNamedDestination(reader, true))
			{
				outVal.Add(kvp.Key, kvp.Value);
			}
			return outVal;
		}

		static void ShiftBookmarkNode(ref INullValueDictionary<string, object> node, Dictionary<string, string> destinations, int shiftOffset)
		{
			String page = GetPageString(node, destinations);
			int pageNo = GetPageNo(ref page);
			// Page 0 means no usable target, so the node is left unchanged.
			if (pageNo == 0)
				return;
			pageNo += shiftOffset;
			// The number and the remainder rejoin, so with offset -4 "5 /Fit" becomes "1 /Fit".
			node["Page"] = pageNo + page;
			// Page now holds the target, so the name would only be stale.
			node.Remove("Named");
		}

		public static IList<INullValueDictionary<String, Object>> ProcessBookmarks(IList<INullValueDictionary<String, Object>> list, Dictionary<String, String> destinations,
			int from, int to, int shiftOffset)
		{

			if (list == null)
				return null;

			int shift = 0;
			// size stays the original count. shift adds removals and insertions so that realIndex
			// still finds the i-th original node. Dropping a node with 3 kids gives shift +2.
			for (int size = list.Count, i = 0; i < size; i++)
			{
				int realIndex = i + shift;
				INullValueDictionary<String, Object> node = list[realIndex];
				Boolean keep = CheckHit(node, destinations, from, to);

				IList<INullValueDictionary<String, Object>> kids = (node.ContainsKey("Kids") ? (IList<INullValueDictionary<String, Object>>)node["Kids"] : null);
				if (kids != null)
				{
					// Kids are processed first, so any promoted below are already filtered and
					// shifted.
					node["Kids"] = ProcessBookmarks(kids, destinations, from, to, shiftOffset);
				}
				
				if (!keep)
				{
					list.RemoveAt(realIndex);
					shift--;
					// Kids of a dropped bookmark take its place, so in-range children survive.
					if (kids != null && kids.Count > 0)
					{
						int index = realIndex;
						foreach (var dictionary in kids)
						{
							list.Insert(index, dictionary);
							index++;
						}
						shift += kids.Count;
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
			// A from greater than to copies pages in reverse. For 3..5, i starts at 2 and pages 3,
			// 4 and 5 are added.
			int step = from <= to ? 1 : -1;
			for (int i = from - step; i != to; i += step)
			{
				writer.AddPage(writer.GetImportedPage(reader, i + step));
			}
		}
	}
}
