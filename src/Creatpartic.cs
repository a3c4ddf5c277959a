/*
 * Breaks an object into colored cubes. It samples ten random texture colors, and for each one
 * spawns a tinted particle effect and two physics cubes pushed away from a given point; each cube
 * is destroyed after 5 seconds.
 */
using UnityEngine;

public class Creatpartic : MonoBehaviour {
	//每个方块的大小
	public float Size =0.3f;
	private GameObject psg;
	private GameObject cube;
	// Use this for initialization
	void Start () {
		psg = Resources.Load("FXAsset/FX/ParticleCube") as GameObject;
		// Breaks apart at startup, using the world origin as the impact point.
		BeDestroy (Vector3.zero);
	}

	void BeDestroy(Vector3 ballPostion) {
		// The colors come from random pixels of the main texture.
		Texture2D tempTexture = (Texture2D)GetComponent<MeshRenderer> ().material.GetTexture ("_MainTex");
		Color[] randomColors = new Color[10];
		for (int i = 0; i < randomColors.Length; i++) {
			randomColors [i] = tempTexture.GetPixel (Random.Range (0, tempTexture.width), Random.Range (0, tempTexture.height));
		}
		for(int i = 0;i<randomColors.Length;i++)
		{
			//生成粒子
			GameObject go=GameObject.Instantiate(psg,transform);
			// The particle prefab copy is switched on.
			go.SetActive (true);
			//位置为父节点的改变而改变
			go.transform.localPosition=Vector3.zero;
			// 前向与距离的法向一致
			go.transform.LookAt(transform.position+(transform.position-ballPostion));
			// Each particle effect is tinted with its sampled color.
			ParticleSystemRenderer psr=go.GetComponent<ParticleSystemRenderer>();
			psr.material.SetColor("_Color",randomColors[i]);
			// Cube i sits on a grid of three columns (i 4 gives (1,1)), offset along the push
			// direction with slight random jitter.
			cube=GameObject.CreatePrimitive(PrimitiveType.Cube);
			//设置方块位置
			cube.transform.position = transform.position+(new Vector3 (i % 3, i / 3)+((transform.position-ballPostion).normalized+Random.insideUnitSphere/10))*Size;
			//方块大小
			cube.transform.localScale=Vector3.one*Size;
			//加刚体
			Rigidbody rigidbody=cube.AddComponent<Rigidbody>();
			// The light mass lets the force of 5 throw the cube far.
			rigidbody.mass=0.01f;
			//施加力
			rigidbody.AddForce (((transform.position - ballPostion).normalized + Random.insideUnitSphere) * 5f);
			cube.GetComponent<MeshRenderer>().material.SetColor("_Color",randomColors[i]);
			//销毁方块
			GameObject.Destroy(cube,5);

			//加一个同色的方块
			cube=GameObject.Instantiate(cube);
			rigidbody = cube.GetComponent<Rigidbody>();
			rigidbody.AddForce (((transform.position - ballPostion).normalized + Random.insideUnitSphere) * 5f);
			GameObject.Destroy(cube,5);
			cube.transform.position = transform.position+(new Vector3 (i % 3, i / 3,1)+((transform.position-ballPostion).normalized+Random.insideUnitSphere/10))*Size;

		}
	}

}
