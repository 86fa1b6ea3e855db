using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;

namespace Docs.Excel
{
	/// <summary>
	/// Package Class
	/// </summary>
	internal class Package
	{
		/// <summary>
		/// 패키지 내의 파트들을 담을 리스트
		/// </summary>
		List<PackagePart> packagePartList;

		/// <summary>
		/// 패키지 수준의 Relationship을 담을 리스트
		/// </summary>
		List<Relationship> relationshipList;

		/// <summary>
		/// Default types are keyed by extension without the dot ("png"), and override types by full
		/// part name ("/xl/workbook.xml"). Because these are sorted lists, the content-type file
		/// lists its entries in key order.
		/// </summary>
		SortedList<string, string> defaultContentTypes;
		SortedList<string, string> overrideContentTypes;
		/// <summary>
		/// Save writes to this stream and Extract reads from it.
		/// </summary>
		Stream basePackageStream;

		internal Package(Stream basePackageStream)
		{
			defaultContentTypes = new SortedList<string, string>();
			overrideContentTypes = new SortedList<string, string>();
			packagePartList = new List<PackagePart>();
			relationshipList = new List<Relationship>();
			this.basePackageStream = basePackageStream;
		}

		/// <summary>
		/// 패키지 내에서 사용할 파트를 생성한다.
		/// </summary>
		/// <param name="partUri">생성할 파트 URI</param>
		/// <param name="contentType">생성할 파트 Content-Type</param>
		/// <returns></returns>
		public PackagePart CreatePart(Uri partUri, string contentType)
		{
			PackagePart newPart = new PackagePart(this, partUri, contentType);
			packagePartList.Add(newPart);

			string partName = partUri.OriginalString;
			// Types ending in "+xml", and any type of an .xml part (whose Default is always written
			// as application/xml), get a per-part Override; any other type is registered once per
			// extension as a Default. The content type must be at least four characters long or
			// Substring throws.
			if (contentType.Substring(contentType.Length - 4, 4) == "+xml" || Path.GetExtension(partName) == ".xml")
			{
				// The first registration for a key wins, so a later, different content type for
				// the same name or extension is ignored.
				if (!overrideContentTypes.ContainsKey(partName))
					overrideContentTypes.Add(partName, contentType);
			}
			else
			{
				// "/xl/media/image1.png" becomes ".png" and then "png". A part name without an
				// extension makes the Substring call throw.
				partName = Path.GetExtension(partName);
				partName = partName.Substring(1, partName.Length - 1);
				if (!defaultContentTypes.ContainsKey(partName))
					defaultContentTypes.Add(partName, contentType);
			}

			return newPart;
		}

		/// <summary>
		/// 이미 생성되어진 패키지 파트를 URI를 통해 반환한다.
		/// </summary>
		/// <param name="partUri">얻고자 하는 파트 URI</param>
		/// <returns></returns>
		public PackagePart GetPart(Uri partUri)
		{
			// This matches on the exact OriginalString text, so "/xl/a.xml" and "xl/a.xml" are
			// different parts. The first match is returned.
			foreach (PackagePart temp in packagePartList)
				if (temp.Uri.OriginalString == partUri.OriginalString)
					return temp;
			return null;
		}

		/// <summary>
		/// 패키지 수준의 관계를 생성한다.
		/// </summary>
		/// <param name="targetUri">관계의 TargetURI</param>
		/// <param name="targetMode">관계의 TargetMode</param>
		/// <param name="relationshipType">관계의 종류</param>
		public Relationship CreateRelationship(Uri targetUri, TargetMode targetMode, string relationshipType)
		{
			// 관계 아이디 생성
			string id = "rId" + (relationshipList.Count + 1).ToString();
			// Package-level relationships have no source URI. Ids come from the list size, so the
			// third one gets "rId3", and nothing is ever removed from the list.
			Relationship newRelationship = new Relationship(this, null, targetUri, targetMode, relationshipType, id);
			relationshipList.Add(newRelationship);
			return newRelationship;
		}

		public Relationship GetRelationship(string id)
		{
			foreach (Relationship temp in relationshipList)
			{
				if (temp.Id == id)
					return temp;
			}
			return null;
		}

		/// <summary>
		/// 해당 URI를 가지는 파트가 존재하는지 여부를 반환
		/// </summary>
		/// <param name="partUri"></param>
		/// <returns></returns>
		public bool HasPackagePart(Uri partUri)
		{
			// This uses Uri equality, not the OriginalString comparison that GetPart uses.
			foreach (PackagePart temp in packagePartList)
				if (temp.Uri == partUri)
					return true;

			return false;
		}

		/// <summary>
		/// 패키지를 저장한다.
		/// </summary>
		public void Save()
		{
			// Part URIs begin with '/', which is stripped for the zip entry name. Every part's
			// PartData must be set because its Length is read.
			ZipOutputStream outputStream = new ZipOutputStream(basePackageStream);
			outputStream.UseZip64 = UseZip64.Off;

			// 하위 객체 먼저 저장
			foreach (PackagePart temp in packagePartList)
			{
				// 데이터 저장
				ZipEntry entry = new ZipEntry(temp.Uri.OriginalString.Substring(1));
				outputStream.PutNextEntry(entry);
				outputStream.Write(temp.PartData, 0, temp.PartData.Length);
				outputStream.CloseEntry();

				// 관계가 입력되어 있으면 관계도 저장함
				if (temp.HasRelationship)
				{
					// A part's relationship file is written straight after the part itself.
					byte[] temp_relationship = CreateRelationshipXmlDocument(temp.GetRelationshipList());
					entry = new ZipEntry(CreateRelationshipEntryName(temp.Uri.OriginalString));
					outputStream.PutNextEntry(entry);
					outputStream.Write(temp_relationship, 0, temp_relationship.Length);
					outputStream.CloseEntry();
				}
			}

			// The content-type index is built only after the loop, from every type registered
			// through CreatePart.
			byte[] temp_Package = CreateContentTypeXml();
			ZipEntry packageEntry = new ZipEntry("[Content_Types].xml");
			outputStream.PutNextEntry(packageEntry);
			outputStream.Write(temp_Package, 0, temp_Package.Length);
			outputStream.CloseEntry();

			// 관계를 저장함
			temp_Package = CreateRelationshipXmlDocument(relationshipList);
			// The package relationship file is always written, as an empty Relationships element
			// when there are none.
			packageEntry = new ZipEntry("_rels/.rels");
			outputStream.PutNextEntry(packageEntry);
			outputStream.Write(temp_Package, 0, temp_Package.Length);
			outputStream.CloseEntry();

			outputStream.Finish();
		}

		/// <summary>
		/// 패키지를 추출한다.
		/// </summary>
		public void Extract()
		{
			SortedList<string, byte[]> entryList = new SortedList<string, byte[]>();

			// 패키지 내의 모든 데이터를 읽는다.
			ZipInputStream inputStream = new ZipInputStream(basePackageStream);
			// The first entry is read before any null check, so the archive must contain at least
			// one entry.
			ZipEntry entry_Temp;
			try
			{
				entry_Temp = inputStream.GetNextEntry();
			}
			catch (ZipException e)
			{
				throw new ExcelException("The file is not a zip package.", e);
			}
			do
			{
				byte[] temp = ReadEntryData(inputStream);
				// Duplicate entry names make SortedList.Add throw.
				entryList.Add(entry_Temp.Name, temp);
				entry_Temp = inputStream.GetNextEntry();
			} while (entry_Temp != null);


			// 데이터가 없음
			if (!entryList.ContainsKey("[Content_Types].xml"))
				throw new Exception("Not found [Content_Types].xml");

			// Content-Type 읽음(메타정보)
			ReadContentTypeXml(entryList["[Content_Types].xml"]);
			// These two entries are metadata, not parts. Package-level relationships are not
			// loaded, so relationshipList stays empty after Extract.
			entryList.Remove("[Content_Types].xml");
			entryList.Remove("_rels/.rels");


			// 각 파트를 매칭
			IList<string> keys = entryList.Keys;
			PackagePart tempPart;
			// Keys come out in sorted order, so parts are added in that order rather than archive
			// order.
			foreach (string key in keys)
			{
				// 우선 Override 에 해당 URL로 설정된 것이 있는지 확인
				if (overrideContentTypes.ContainsKey("/" + key))
				{
					// An Override for the exact part name takes precedence over the extension's
					// Default.
					tempPart = new PackagePart(this, new Uri("/" + key, UriKind.Relative),
						overrideContentTypes["/" + key], entryList[key]);
				}
				else
				{
					// 설정되어 있지 않다면 Default 식별자를 확인해본다.
					string extension = Path.GetExtension(key);
					// 관계 파일은 파트로 만들지 않는다.
					if (extension == ".rels")
						continue;

					// The extension must be listed as a Default, or the lookup throws
					// KeyNotFoundException. An entry with no extension makes Substring throw.
					tempPart = new PackagePart(this, new Uri("/" + key, UriKind.Relative),
						defaultContentTypes[extension.Substring(1)], entryList[key]);
				}

				// 해당 패키지 파트의 관계 정보가 있는지 찾아본다.
				string relationName = CreateRelationshipEntryName(tempPart.Uri.OriginalString);
				// For example, entry "xl/workbook.xml" looks for "xl/_rels/workbook.xml.rels".
				if (entryList.ContainsKey(relationName))
					ReadRelationship(tempPart, entryList[relationName]);

				packagePartList.Add(tempPart);
			} // foreach (string key in keys) {
		} // public void Extract() {

		/// <summary>
		/// 현재 엔트리의 데이터를 끝까지 읽어 반환한다.
		/// </summary>
		/// <param name="inputStream">엔트리가 열려 있는 스트림</param>
		/// <returns></returns>
		private byte[] ReadEntryData(ZipInputStream inputStream)
		{
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new byte[4096];
			int read;
			// Read returns 0 at the end of the current entry, not the end of the whole archive.
			while ((read = inputStream.Read(buffer, 0, buffer.Length)) > 0)
				ms.Write(buffer, 0, read);
			return ms.ToArray();
		}



		private byte[] CreateContentTypeXml()
		{
			MemoryStream ms = new MemoryStream();
			// Encoding.UTF8 makes the writer emit a byte order mark at the start of the output.
			StreamWriter sw = new StreamWriter(ms, Encoding.UTF8);
			sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?><Types " +
				"xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">");


			// The xml and rels defaults are always written, ahead of the registered ones.
			sw.Write("<Default Extension=\"xml\" ContentType=\"application/xml\" />" +
				"<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-" +
				"package.relationships+xml\" />");

			IList<string> keys = defaultContentTypes.Keys;

			foreach (string key in keys)
			{
				sw.Write("<Default Extension=\"" + key + "\" ContentType=\"" +
					defaultContentTypes[key] + "\" />");
			}



			keys = overrideContentTypes.Keys;
			foreach (string key in keys)
			{
				sw.Write("<Override PartName=\"" + key + "\" ContentType=\"" + overrideContentTypes[key] + "\" />");
			}



			sw.Write("</Types>");
			// Without Flush, the buffered text would be missing from ToArray.
			sw.Flush();

			return ms.ToArray();
		}

		private void ReadContentTypeXml(byte[] data_ContentType)
		{
			XmlDocument xdoc = new XmlDocument();
			// No external resources such as DTDs are fetched while loading.
			xdoc.XmlResolver = null;
			xdoc.Load(new MemoryStream(data_ContentType));

			if (!xdoc.HasChildNodes)
				throw new Exception("Invalid data of [Content_Type].xml");

			// If no Types element exists, the indexer returns null and the loop below throws.
			XmlNode relRoot = xdoc.GetElementsByTagName("Types")[0];

			foreach (XmlNode temp in relRoot.ChildNodes)
			{
				// 기본 Content-Type
				if (temp.Name == "Default")
				{
					// Attributes are taken by position: first Extension or PartName, then
					// ContentType. A repeated key makes Add throw.
					defaultContentTypes.Add(temp.Attributes[0].Value, temp.Attributes[1].Value);
				}
				else if (temp.Name == "Override")
				{
					overrideContentTypes.Add(temp.Attributes[0].Value, temp.Attributes[1].Value);
				}
				else
				{
					// Any other child, including an XML comment, aborts the load.
					throw new Exception("Unknown child tag of tag \"Types\". Name of child tag = " + temp.Name + ".");
				}
			}
		}

		/// <summary>
		/// 관계 XML
		/// </summary>
		/// <param name="relList"></param>
		/// <returns></returns>
		private byte[] CreateRelationshipXmlDocument(List<Relationship> relList)
		{
			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter(ms, Encoding.UTF8);
			sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?><Relationships " +
				"xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");

			foreach (Relationship temp in relList)
			{
				sw.Write("<Relationship Id=\"" + temp.Id);
				sw.Write("\" Type=\"" + temp.RelationshipType);
				// Only Target is escaped; Id and Type are written as they are.
				sw.Write("\" Target=\"" + XmlValidateString(temp.TargetUri.OriginalString));

				// Internal is the default when TargetMode is absent, which is how ReadRelationship
				// reads it back.
				if (temp.TargetMode == TargetMode.External)
				{
					sw.Write("\" TargetMode=\"" + temp.TargetMode.ToString());
				}
				sw.Write("\" />");
			}
			sw.Write("</Relationships>");
			sw.Flush();

			return ms.ToArray();
		}

		/// <summary>
		/// 관계 분석
		/// </summary>
		/// <param name="part"></param>
		/// <param name="relationshipData"></param>
		private void ReadRelationship(PackagePart part, byte[] relationshipData)
		{
			string id_Temp = string.Empty;
			string relType_Temp = string.Empty;
			string targetUri_Temp = string.Empty;
			TargetMode targetMode_Temp = TargetMode.Internal;

			XmlDocument xdoc = new XmlDocument();
			xdoc.XmlResolver = null;
			xdoc.Load(new MemoryStream(relationshipData));
			XmlNode relRoot = xdoc.GetElementsByTagName("Relationships")[0];

			foreach (XmlNode element in relRoot.ChildNodes)
			{
				// Each relationship starts from the defaults, so nothing carries over from the one before.
				id_Temp = string.Empty;
				relType_Temp = string.Empty;
				targetUri_Temp = string.Empty;
				targetMode_Temp = TargetMode.Internal;

				foreach (XmlAttribute attr in element.Attributes)
				{
					if (attr.Name == "Id")
					{
						id_Temp = attr.Value;
					}
					else if (attr.Name == "Type")
					{
						relType_Temp = attr.Value;
					}
					else if (attr.Name == "Target")
					{
						targetUri_Temp = attr.Value;
					}
					else if (attr.Name == "TargetMode")
					{
						if (attr.Value == "External")
							targetMode_Temp = TargetMode.External;
						else
							targetMode_Temp = TargetMode.Internal;
					}
				} // foreach(XmlAttribute attr in element.Attributes) {

				// RelativeOrAbsolute keeps absolute external targets intact.
				part.AddRelationship(new Relationship(this, part.Uri,
					new Uri(targetUri_Temp, UriKind.RelativeOrAbsolute), targetMode_Temp, relType_Temp, id_Temp));
			} // foreach(XmlNode element in relRoot.ChildNodes) {
		} // private void ReadRelationship(PackagePart part, byte[] relationshipData){

		/// <summary>
		/// 입력된 파트 URI에 대한 Relationship 엔트리 이름을 생성하여 돌려준다.
		/// </summary>
		/// <param name="originalString">파트 Uri</param>
		/// <returns></returns>
		private string CreateRelationshipEntryName(string originalString)
		{
			// For "/xl/worksheets/sheet1.xml" the last '/' is at index 14, giving
			// "xl/worksheets/_rels/sheet1.xml.rels". The input must start with '/', which the
			// final Substring drops.
			int pos = 0;

			for (int i = 0; i < originalString.Length; i++)
			{
				if (originalString[i] == '/')
					pos = i;
			}

			originalString = originalString.Insert(pos + 1, "_rels/");
			originalString += ".rels";

			return originalString.Substring(1);
		}

		public string XmlValidateString(string inputString)
		{
			// '&' must be replaced first. If it were replaced last, the '&' in "&lt;" would become
			// "&amp;lt;".
			string temp = inputString.Replace("&", "&amp;");
			temp = temp.Replace("\"", "&quot;");
			temp = temp.Replace("<", "&lt;");
			temp = temp.Replace(">", "&gt;");
			return temp;
		}
	}
}
