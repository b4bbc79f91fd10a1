using System.Collections;using UnityEngine; 

/// <summary>
/// ETC set direct action transform.
/// </summary>
[AddComponentMenu("EasyTouch Controls/Set Direct Action Transform ")]
public class ETCSetDirectActionTransform : MonoBehaviour {

	// Public members
	/// <summary>
	/// First transform axis.
	/// </summary>
	public string axisName1 ;
	/// <summary>
	/// Second transform axis.
	/// </summary>
	public string axisName2 ; 

	void Start(){
		// Each non-empty axis name gets this transform as its direct-action target; empty names
		// are skipped.
		if (!string.IsNullOrEmpty(axisName1)) ETCInput.SetAxisDirecTransform(axisName1, transform) ; 
		if (!string.IsNullOrEmpty(axisName2)) ETCInput.SetAxisDirecTransform(axisName2, transform) ; 
	}
}
