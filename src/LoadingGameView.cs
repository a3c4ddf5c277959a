/*
 * Loading view that copies the model's value onto a progress bar every frame, while a second loop
 * fills head icons with random images, one at a time, spread over the load time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingGameView : FrameBaseViewer {

	private UIs uis;
	private class UIs{
		public ProgressBar pb;
		/// <summary>
		/// Fixed at 25 slots; a playerNumber above 25 runs past the array.
		/// </summary>
		public Image[] headImage = new Image[25];
		public UIs(GameObject root){
			pb = root.transform.Find("ProgressBar").GetComponent<ProgressBar>();
			Transform tran = root.transform.Find("Heads");
			for (int i = 0; i < headImage.Length; i++) {
				headImage[i] = tran.GetChild(i).Find("Image").GetComponent<Image>();
				headImage[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	private void Awake(){
		uis = new UIs(gameObject);
	}

    public void UpDatePB(LoadingGameModel model,float time,int playerNumber = 25) {
        for (int i = 0; i < playerNumber; i++) {
			uis.headImage[i].transform.parent.gameObject.SetActive(true);
        }
        StartCoroutine(CorUpDatePb(model));
        StartCoroutine(UpdateHeadImage(time,playerNumber));
	}

	private IEnumerator UpdateHeadImage(float time,int number){
		for (int i = 0; i < number; i++) {
			// Random.Range with int arguments excludes the maximum, so head ids 0 to 8 are drawn.
			uis.headImage[i].sprite = DataManager.inst.GetHeadImage(Random.Range(0, 9));
			// Each wait is time/number minus up to 0.05 s. With time 5 and 25 players each step
			// lasts between 0.15 and 0.2 s, so the heads finish at or before the load time.
			yield return new WaitForSeconds(time / number - Random.value * 0.05f);
		}
	}

	private IEnumerator CorUpDatePb(LoadingGameModel model) {
		while (true) {
			uis.pb.Value = model.value;
			yield return null;
		}
	}
}
