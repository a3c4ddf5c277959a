/*
 * Drives an NPC ball. In mode 1 it retargets every 0.5 s, fleeing larger nearby balls, chasing
 * smaller ones for a limited time, or heading to a screen point. Mode 2 wanders in random
 * directions, steers away from ledges found by raycasts, and heads toward its last collider unless
 * it has hit it more than three times. Each frame MoveBall turns and rolls the ball before the
 * base knockback runs. Collisions go to GameObjectManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// npc
public class Npc : ball
{
	//选人
	public int id;
	public int national;

	/// <summary>
	/// Current chase target, the coroutine timing the chase, and a flag blocking chases after a
	/// long pursuit.
	/// </summary>
	GameObject folowObject;
	Coroutine followBehavior;
	bool isFolowTooLong;

	private Vector3 AimDirction = Vector3.zero;
	Vector3 forward;

	/// <summary>
	/// Movement mode, read in Start; set it before Start runs.
	/// </summary>
	int gameModel = 1;

	private TrailRenderer TR;
	/// <summary>
	/// Counts down retarget calls before a new screen point is picked.
	/// </summary>
	int aimIsScreen;

	public void SetGameModel(int type){
		gameModel = type;
	}

	void Awake()
	{
		// The trail renderer is expected on child 1.
		TR = transform.GetChild (1).GetComponent<TrailRenderer>();
	}

	public void InitialePosition(){
		// Scale is set by level and the ball rests on the ground.
		transform.localScale = GetScale(lv);
		transform.position = new Vector3(transform.position.x,transform.localScale.y / 2,transform.position.z);
	}

	Vector3 GetScale(int lv){
		return DataManager.inst.GetSizeByLv (lv) * Vector3.one;
	}

	/// <summary>
	/// NPC碰撞EatObj
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		GameObjectManager.inst.Collide (gameObject, other.gameObject);

		// In mode 2, touching a wall sends the NPC along the wall's forward axis, turned by a
		// random angle within ±7.5 degrees.
		if (gameModel == 2 && !IsCollider &&other.name == "wall") {
			Direction = RotateVector3XZ (other.transform.forward, ((UnityEngine.Random.value * 2) - 1) / 24 * Mathf.PI);
			Direction.Normalize ();

		}
	}

	void OnCollisionEnter(Collision collision){
		GameObjectManager.inst.Collide (gameObject, collision.gameObject);

	}

	protected override void Update()
	{
		if (gameModel == 1) {
			MoveBall (direction, 6);
		} else {
			// More than three repeat hits make it stop homing on the last collider.
			if (colliderTimes > 3) {
				IsCollider = true;
			}

			// When it is not homing, it follows the wander direction and the flag resets every
			// frame.
			if (IsCollider || lastColliderSelf == null) {
								MoveBall (Direction, GameManager.gameData.moveSpeed);
				IsCollider = false;

			} else {
				AimDirction = lastColliderSelf.transform.position - transform.position;
				AimDirction = new Vector3 (AimDirction.x, 0, AimDirction.z).normalized;
				MoveBall (AimDirction, GameManager.gameData.moveSpeed);
			}

			
		}


		// The base knockback is applied after the movement.
		base.Update ();
		if(gameModel == 1){
			// Mode 1 pins the height to half the scale.
			transform.position = new Vector3(transform.position.x,transform.localScale.y / 2,transform.position.z);
		}

	}

	bool IsCollider;

	Vector3 Direction = Vector3.zero;
	Vector3 TempDirection = Vector3.zero;

	void MoveBall(Vector3 direction,float speed){
		Quaternion qLocal = transform.GetChild (0).rotation;
		// Faces the smoothed heading from the previous frame.
		transform.LookAt (transform.position + forward);
		// The roll angle grows with distance moved and shrinks as scale grows.
		float SIN = Mathf.Sin (Time.deltaTime * speed / (Mathf.PI*transform.localScale.x/2));
		float COS = Mathf.Cos (Time.deltaTime * speed / (Mathf.PI*transform.localScale.x/2));
		// Eases the heading toward the target at a rate of 5 per second.
		forward = Vector3.Slerp (forward, direction, Time.deltaTime * 5).normalized;
		// A runFactor of 0 freezes the movement while the ball still rotates.
		transform.position += forward * Time.deltaTime * runFactor * speed;
		Vector3 axis = Vector3.Cross (Vector3.up, forward) * SIN;
		// Rolls child 0 about the horizontal axis perpendicular to the heading.
		transform.GetChild (0).rotation = new Quaternion (axis.x, axis.y, axis.z, COS) * qLocal;
	}



	//NPC AI
	private Vector3 NomalizeForward(Vector3 forward){
		//不需要y
		return new Vector3 (forward.x, 0, forward.z).normalized;
	}

	protected override void Start()
	{
		base.Start ();
		// The mode chosen here fixes which coroutines run.
		if (gameModel == 1) {
			StartCoroutine (updateDirection ());
		} else {
			StartCoroutine (CorChangerDirection ());
			StartCoroutine (CorEdgeFind ());
		}

	}

	IEnumerator updateDirection()
	{
		// Waits one frame before the first retarget.
		yield return 1;
		while(true)
		{
			
			ReSetDirection();
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// After Timer seconds a 3 s window blocks chasing, then the target is cleared.
	/// </summary>
	IEnumerator Folow(float Timer){
		while (Timer > 0) {
			Timer -= Time.deltaTime;
			yield return null;
		}
		Timer = 3;
		aimIsScreen = 0;
		isFolowTooLong = true;
		while (Timer > 0) {
			Timer -= Time.deltaTime;
			yield return null;
		}
		isFolowTooLong = false;
		folowObject = null;
	}

	/// <summary>
	/// 根据position的不同，修改Npc的朝向
	/// </summary>
	void ReSetDirection()
	{
		//主动收获，只有当对象为允许被普通收获的碰撞体时方为有效。
		GameObject GO = GameObjectManager.inst.GetAnearBall (gameObject);
		if (GO == null) {
			return;
		}
		int lvOther = GO.GetComponent<ball> ().lv;
		// Flees a larger ball that is closer than a random 0.05 to 0.55 of GetMaxZ.
		if (lvOther > lv  && Vector3.Distance(GO.transform.position , transform.position) < GameObjectManager.inst.GetMaxZ()/2 * (UnityEngine.Random.value + 0.1f)) {
			direction = GO.transform.position -transform.position;
			direction = new Vector3 (direction.x, 0, direction.z);
			direction = -direction.normalized;
		} else if (lvOther < lv && Vector3.Distance(GO.transform.position , transform.position) < GameObjectManager.inst.GetMaxZ() && !isFolowTooLong) {
			// A new target restarts the 10 s chase timer.
			if (folowObject == null || folowObject != GO) {
				folowObject = GO;
				if (followBehavior != null) {
					StopCoroutine (followBehavior);
				}
				followBehavior = StartCoroutine (Folow (10));
			}
			// Aims at the target plus an offset from GetABallDirection.
			direction = GO.transform.position - transform.position + GameObjectManager.inst.GetABallDirection(GO);
			direction = new Vector3 (direction.x, 0, direction.z);
			direction = direction.normalized;
		} else {
			// A new screen point is picked only once per six calls, about every 3 s.
			if (aimIsScreen > 0) {
				aimIsScreen--;
				return;
			}
			aimIsScreen = 5;
			direction = GameObjectManager.inst.GetAPosintionInScreen () - transform.position;
			direction = new Vector3 (direction.x, 0, direction.z);
			direction = direction.normalized;
		}

	}

	/// <summary>
	/// 如果npc被销毁做什么处理
	/// </summary>
	public override void BeDestroy(Vector3 ballPostion, bool IsShowFX = true)
	{
		// Always shows effects, then reports the death and destroys the object.
		base.BeDestroy (ballPostion, true);
		GameObjectManager.inst.NpcDead (this.gameObject);
		//销毁物体
		Destroy(gameObject);
	}

	public void Growth(int type)
	{
		//升级
		if (type == 2) {
			// Level stops at 9.
			if (lv >= 9) {
				return;
			}
			lv++;
			// lv*lv/2 is integer division: level 3 gives 4 + 1.5 - 1 = 4.5, so the scale is 1.315.
			Vector3 targetSize = Vector3.one * (0.07f * (lv * lv / 2 + 0.5f * lv - 1) + 1);
			transform.localScale = targetSize;
		}
		// Trail length in seconds equals the width.
		TR.time = transform.localScale.x;
		LvUpFx ();

	}
	/// <summary>
	/// 每个等级的大小
	/// </summary>
	Vector3 GetScale2(int lv)
	{
		// Below 7 the size equals the level.
		if (lv < 7) {
			return Vector3.one * lv;
		}
		switch (lv) {
		case 7:
			return Vector3.one * 7.5f;
		case 8:
			return Vector3.one * 9;
		case 9:
			return Vector3.one * 11;
		case 10:
			return Vector3.one * 13;
		case 11:
			return Vector3.one * 15;
		case 12:
			return Vector3.one * 16.5f;
		case 13:
			return Vector3.one * 18;
		case 14:
			return Vector3.one * 20;
		case 15:
			return Vector3.one * 21.5f;
		case 16:
			return Vector3.one * 23;
		case 17:
			return Vector3.one * 25;
		case 18:
			return Vector3.one * 26.5f;
		case 19:
			return Vector3.one * 28;
		default:
			return Vector3.one * 30;
		}
	}

	void UpdataDirection(){
		//进行广度随机（水平视野范围）
		Direction = UnityEngine.Random.insideUnitSphere;

		Direction = new Vector3 (Direction.x, 0, Direction.z);
		Direction.Normalize ();

	}

	IEnumerator CorChangerDirection(){
		while (true) {
			UpdataDirection ();
			// Changes direction every 5 s.
			yield return new WaitForSeconds (5);
		}
	}


	IEnumerator CorEdgeFind(){
		//绕Y轴旋转30度
		Matrix4x4 rotateY = new Matrix4x4(new Vector4(Mathf.Cos(30*Mathf.PI/180),0,-Mathf.Sin(30*Mathf.PI/180),0), Vector3.up, new Vector4(Mathf.Sin(30*Mathf.PI/180),0,Mathf.Cos(30*Mathf.PI/180)), new Vector4(0,0,0,1));
		// A downward diagonal probe.
		Vector3 dirction = new Vector3(1,-1,1);
		while (true) {

			// Twelve 30-degree steps sweep a full circle.
			for (int i = 0; i < 12; i++) {
				
				dirction = rotateY * dirction;
				//发射多条绕Y轴扇形射线（10m范围内）
				if (!Physics.Raycast (new Ray (this.transform.position, dirction), 10)) {
					IsCollider = true;
					//向射线的反方向调整
					Direction = Direction - dirction;
					Direction.Normalize ();
				}

			}

			//会存在点水平的可能
			if (IsCollider) {
				// Keeps the wander direction horizontal.
				Direction = new Vector3 (Direction.x, 0, Direction.z);
			}
			yield return null;
		}
	}

	/// <summary>
	/// 水平旋转.
	/// </summary>
	/// <returns>The vector3 XZ.</returns>
	/// <param name="v3">V3.</param>
	/// <param name="radAngle">角度RadAngle.</param>

	private Vector3 RotateVector3XZ(Vector3 v3,float radAngle){
		// Standard rotation in the XZ plane, with y dropped.
		return new Vector3 (v3.x * Mathf.Cos (radAngle) - v3.z * Mathf.Sin (radAngle), 0, v3.x * Mathf.Sin (radAngle) + v3.z * Mathf.Cos (radAngle));
	}


}
