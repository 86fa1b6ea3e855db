using System;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// 패키지 파트
	/// </summary>
	internal class PackagePart
	{
		/// <summary>
		/// 파트를 담는 패키지 참조
		/// </summary>
		Package parentPackage;

		/// <summary>
		/// 파트의 URI
		/// </summary>
		Uri partUri;

		/// <summary>
		/// 파트에서 사용하는 관계 리스트
		/// </summary>
		List<Relationship> relationshipList;

		/// <summary>
		/// 파트 데이터
		/// </summary>
		byte[] partData;

		/// <summary>
		/// 파트 타입
		/// </summary>
		string contentType;

		/// <summary>
		/// Part data stays null until PartData is set. Save reads its Length, so it must be set
		/// before saving.
		/// </summary>
		internal PackagePart(Package package, Uri partUri, string contentType)
		{
			relationshipList = new List<Relationship>();
			parentPackage = package;
			this.partUri = partUri;
			this.contentType = contentType;
		}

		/// <summary>
		/// Extract uses this overload, since it already has the entry bytes.
		/// </summary>
		internal PackagePart(Package package, Uri partUri, string contentType, byte[] partData) 
			: this(package, partUri, contentType)
		{
			this.partData = partData;
		}

		public void AddRelationship(Relationship relationship)
		{
			relationshipList.Add(relationship);
		}

		/// <summary>
		/// 파트 수준의 관계를 생성한다.
		/// </summary>
		/// <param name="targetUri">관계의 TargetURI</param>
		/// <param name="targetMode">관계의 TargetMode</param>
		/// <param name="relationshipType">관계의 종류</param>
		public Relationship CreateRelationship(Uri targetUri, TargetMode targetMode, string relationshipType)
		{
			// 관계 아이디 생성
			string id = "rId" + (relationshipList.Count + 1).ToString();
			// The id follows the list size, so the fourth relationship gets "rId4". The source is
			// this part's URI.
			Relationship newRelationship = new Relationship(parentPackage, partUri, targetUri, targetMode, relationshipType, id);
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
		/// 파트에서 사용하는 관계를 List 형식으로 반환
		/// </summary>
		/// <returns>파트 관계 List</returns>
		public List<Relationship> GetRelationshipList()
		{
			// This returns the live list, so changes made through it are what Save writes.
			return this.relationshipList;
		}

		/// <summary>
		/// 파트를 가지는 Package 객체
		/// </summary>
		public Package Package
		{
			get { return parentPackage; }
		}

		public byte[] PartData
		{
			get { return partData; }
			set { partData = value; }
		}

		/// <summary>
		/// 파트의 URI
		/// </summary>
		public Uri Uri
		{
			get { return partUri; }
		}

		/// <summary>
		/// 파트에서 사용중인 관계 여부
		/// </summary>
		public bool HasRelationship
		{
			get
			{
				// Save writes a relationship entry for this part only when this is true.
				if (relationshipList.Count > 0)
					return true;
				return false;
			}
		}
	}
}
