/*
 * This attribute holds a name prefix and a data field for the inherited members, plus the names of
 * a skeleton data asset and a variable.
 */
namespace Spine.Unity {

	public class SpineAnimation : SpineAttributeBase {
		public string SkeletonDataAssetName;
		public string SkeletonDataVariableName;

		/// <summary>
		/// Every parameter defaults to an empty string, so the attribute can be applied with no
		/// arguments.
		/// </summary>
		public SpineAnimation (string startsWith = "", string dataField = "", string skeletonDataAssetName = "",
			string skeletonDataVariableName = "")
		{

			this.startsWith = startsWith;
			this.dataField = dataField;
			this.SkeletonDataAssetName = skeletonDataAssetName;
			SkeletonDataVariableName = skeletonDataVariableName;
		}
	}
}
