/*
 * Base behaviour for the rolling balls. Each frame it strips horizontal physics velocity, then
 * applies a separate knockback velocity V that decays by friction. CollideWithSaveLvBall sets V by
 * working out whether each ball faces, sides or turns away from the other, and it counts repeated
 * hits on the same object. BeDestroy hides the ball and spawns a burst prefab that flies away from
 * the hitter. GameStop only sets runFactor, which subclasses multiply into their own movement.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//泡泡的父类
public class ball : BaseObject
{
	public Vector3 direction = Vector3.zero;
	/// <summary>
	/// The object last hit through CollideWithSaveLvBall; colliderTimes counts further consecutive
	/// hits on it.
	/// </summary>
	protected GameObject lastColliderSelf;

	public int SkinId;
	protected int colliderTimes;

	/// <summary>
	/// Handle for the collider-clearing coroutine, so that a new collision can stop it.
	/// </summary>
	Coroutine cleanLastCollider;

	/// <summary>
	/// isColl stays true while the knockback velocity V is still being applied in Update.
	/// </summary>
	protected bool isColl;
	private Vector3 V;
	private Rigidbody rb;

	public GameObject GetLastCollider()
	{
		return lastColliderSelf;
	}

	public void ClearLastCollider()
	{
		lastColliderSelf = null;
	}

	protected virtual void Start()
	{
		rb = GetComponent<Rigidbody>();
	}

	protected int runFactor = 1;
    /// <summary>
    /// Only vertical physics velocity is kept, so horizontal motion comes from scripted position
    /// changes such as V.
    /// </summary>
    protected virtual void Update()
    {
        //限制Y轴移动
        rb.velocity = Vector3.up * rb.velocity.y;

        //碰撞减速
        if (isColl)
        {
            transform.position += V * Time.deltaTime;


            // V decays exponentially with time, whatever the frame rate: with friction 0.5, V
            // halves over one second.
            V = V * Mathf.Pow(1 - GameManager.gameData.friction, Time.deltaTime);
            // Knockback ends once its speed drops below 0.05.
            if (V.magnitude < 0.05f)
            {
                isColl = false;
            }
        }

    }

	IEnumerator CorCleanLastConllider(){
		while (true) {
			// The ray starts just under half the ball's height (at y 1 it starts at 0.49) and
			// points down; once it hits anything, the last collider is forgotten.
			if (Physics.Raycast (new Ray (transform.position + ( transform.position.y/2 + 0.01f)* Vector3.down, Vector3.down))) {
				lastColliderSelf = null;
				break;
			} else {
				yield return null;
			}
		}
	}

	public virtual void BeDestroy(Vector3 ballPostion,bool IsShowFX = true)
	{
		gameObject.SetActive (false);
		if (IsShowFX) {
			// The burst prefab is looked up as "npc" plus the skin id.
			GameObject newBomb = GameObject.Instantiate (DataManager.inst.GetBuilds ("npc" + SkinId));

			newBomb.transform.localScale = transform.localScale * 0.1f;
			newBomb.transform.position = transform.position;
			Transform bombParent = newBomb.transform.Find ("bombParent");
			// The explosion radius of the first burst child scales with the ball's width.
			bombParent.GetChild (0).GetComponent<Bomb> ().expR *= transform.localScale.x;
			// Aims the burst directly away from the position that caused the destruction.
			bombParent.LookAt (bombParent.position + bombParent.position - ballPostion);
		//前向上方向改为Y轴方向
			bombParent.rotation = Quaternion.Euler (Vector3.up * bombParent.rotation.eulerAngles.y);
			CreatTextFx (transform.localScale.x/2);
		}
	}

	/// <summary>
	/// GameStop and ResumeGame
	/// </summary>
	/// <param name="isStop">If set to <c>true</c> is stop.</param>
	public void GameStop(bool isStop = true){
		// runFactor is a multiplier: 0 stops movement that uses it, 1 restores it.
		if (isStop) {
			runFactor = 0;
		} else {
			runFactor = 1;
		}

	}


	public void CollideWithSaveLvBall(GameObject other){
		GameObject ballColliderFx = GameObject.Instantiate (DataManager.inst.GetBallColliderFx ());
		// Places the hit effect on the line between the centres, at
		// selfScale/(selfScale+otherScale) of the way: with scales 1 and 3 it sits a quarter of
		// the way from this ball.
		ballColliderFx.transform.position = (other.transform.position - transform.position) * transform.localScale.x / (transform.localScale.x + other.transform.localScale.x) + transform.position;
		if (cleanLastCollider != null) {
			StopCoroutine (cleanLastCollider);
			cleanLastCollider = null;
		}
		// Hitting the same object again increments the count; a different object resets it to 0.
		if (lastColliderSelf == other) {
			colliderTimes++;
		} else {
			lastColliderSelf = other;
			colliderTimes = 0;
		}
		Vector3 otherForward = other.transform.forward;
		Vector3 selfForward = transform.forward;
		Vector3 direction = (other.transform.position - transform.position).normalized;
		int ifOther = 1;
		int ifSelf = 1;

		// 0 means the other faces this ball within the head angle, 2 means it faces away within
		// the ass angle, and 1 means sideways; with head 60 the cosine is 0.5, so a dot of 0.8
		// gives 0.
		float dotProduct = Vector3.Dot (otherForward, -direction);
		if (dotProduct > Mathf.Cos (GameManager.gameData.head / 180 * Mathf.PI)) {
			ifOther = 0;
		} else if (dotProduct < -Mathf.Cos (GameManager.gameData.ass / 180 * Mathf.PI)) {
			ifOther = 2;
		}
		dotProduct = Vector3.Dot (selfForward, direction);
		if (dotProduct > Mathf.Cos (GameManager.gameData.head / 180 * Mathf.PI)) {
			ifSelf = 0;
		} else if (dotProduct < -Mathf.Cos (GameManager.gameData.ass / 180 * Mathf.PI)) {
			ifSelf = 2;
		}

		isColl = true;
		// Pushes away from the other with base - de*lv + otherLv*add: with near 5, de 0.2, lv 2,
		// other lv 3 and add 0.5 the speed is 6.1. far is used only when this ball faces away, and
		// 0.3*near is used when the other is not facing it.
		if (ifSelf == 0 && ifOther == 0) {
			V = -direction * (GameManager.gameData.near - GameManager.gameData.de * lv + (other.gameObject.GetComponent<ball> ().lv) * GameManager.gameData.add);
		} else if (ifSelf == 1 && ifOther == 0) {
			V = -direction * (GameManager.gameData.near - GameManager.gameData.de * lv + (other.gameObject.GetComponent<ball> ().lv) * GameManager.gameData.add);
		} else if (ifSelf == 2 && ifOther == 0) {
			V = -direction * (GameManager.gameData.far - GameManager.gameData.de * lv + (other.gameObject.GetComponent<ball> ().lv) * GameManager.gameData.add);
		} else {
			V = -direction * (GameManager.gameData.near * 0.3f - GameManager.gameData.de * lv + (other.gameObject.GetComponent<ball> ().lv) * GameManager.gameData.add);
		}
		// Knockback stays horizontal.
		V = new Vector3 (V.x, 0, V.z);
	}

	public void LvUpFx(){
		GameObject plus = GameObject.Instantiate( DataManager.inst.LvFx,transform);
		// The level-up effect shrinks slightly per level: level 5 gives 0.85.
		plus.transform.localScale = Vector3.one * (0.9f - 0.01f *  lv);
		plus.transform.localPosition = Vector3.zero;
		// Drops the effect almost to ground height.
		plus.transform.position = new Vector3 (plus.transform.position.x, 0.01f, plus.transform.position.z);

	}
}
