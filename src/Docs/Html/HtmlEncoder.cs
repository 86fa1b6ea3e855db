using System.Net;

namespace Docs.Html
{
	/// <summary>
	/// Encodes and decodes HTML entities.
	/// </summary>
	internal static class HtmlEncoder
	{
		internal static string EncodeValue(string value)
		{
			return WebUtility.HtmlEncode(value);
		}

		internal static string DecodeValue(string value)
		{
			return WebUtility.HtmlDecode(value);
		}
	}
}
