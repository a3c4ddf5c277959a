/*
 * Hides the building and, if asked, spawns its named burst prefab aimed away from the hitter, plus
 * a text effect.
 */
using DG.Tweening;
using UnityEngine;

public class Build : BaseObject
{
	public void BeDestroy(Vector3 ballPostion,bool isShowFx = true){
		gameObject.SetActive (false);
		if (isShowFx) {
			GameObject newBomb = GameObject.Instantiate (DataManager.inst.GetBuilds (gameObject.name));
			newBomb.transform.position = transform.position;
			newBomb.transform.rotation = transform.rotation;
			Transform bombParent = newBomb.transform.Find ("bombParent");
			bombParent.LookAt (bombParent.position + bombParent.position - ballPostion);
			//前向上方向改为Y轴方向
			bombParent.rotation = Quaternion.Euler (Vector3.up * bombParent.rotation.eulerAngles.y);

			// The text effect size comes from a per-name lookup rather than from scale.
			CreatTextFx (DataManager.inst.GetBuildFxSizeByName (gameObject.name));

		}
	}
}
