using System;

namespace Docs.Excel
{
	/// <summary>
	/// 패키지 또는 파트 수준의 관계 정보
	/// </summary>
	internal class Relationship
	{
		string id;

		/// <summary>
		/// 관계를 포함하는 Package 객체를 보유
		/// </summary>
		Package parentPackage;
		string relationshipType;

		/// <summary>
		/// 관계가 정의되는 Part Uri
		/// </summary>
		Uri sourceUri;

		TargetMode targetMode;

		/// <summary>
		/// 관계의 대상 URI
		/// </summary>
		Uri targetUri;

		/// <summary>
		/// A null sourceUri marks a package-level relationship. All values are fixed after
		/// construction.
		/// </summary>
		public Relationship(Package package, Uri sourceUri, Uri targetUri, 
			TargetMode targetMode, string relationshipType, string id)
		{
			this.parentPackage = package;
			this.sourceUri = sourceUri;
			this.targetUri = targetUri;
			this.targetMode = targetMode;
			this.relationshipType = relationshipType;
			this.id = id;
		}

		public Package Package { get { return parentPackage; } }

		public Uri SourceUri { get { return sourceUri; } }

		public Uri TargetUri { get { return targetUri; } }

		/// <summary>
		/// Only External is written out, and a missing TargetMode is read back as Internal.
		/// </summary>
		public TargetMode TargetMode { get { return targetMode; } }

		public string RelationshipType { get { return relationshipType; } }

		public string Id { get { return id; } }
	}
}
