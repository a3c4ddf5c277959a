/*
 * Drives the player's ball. A mouse drag sets a flat direction from the press point, Update moves
 * the root and rolls its first child each frame, and LateUpdate keeps the arrow marker unrotated.
 * Triggers and collisions go to GameObjectManager.inst.Collide. Growth raises lv and scale by
 * mode, and AddScore floats a fading text above the ball.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class player : ball {
    CameraFollowGameObject cameraControl;
    Transform ball;
    Transform arrows;
    TrailRenderer TR;

    Vector2 firstPositon = Vector2.zero;
    Vector2 NowMousePositon = Vector2.zero;
    Vector2 DeltaMousePositon = Vector2.zero;

    int gameModel = 1;


    public void SetArrows(Transform arr)
    {
        arrows = arr;
        arrows.transform.localPosition = Vector3.up * 1.5f;
    }

    public void SetGameModel(int type)
    {
        gameModel = type;
    }

    void Awake()
    {
        TR = transform.GetChild(1).GetComponent<TrailRenderer>();
    }


    protected override void Start()
    {
        cameraControl = Camera.main.GetComponent<CameraFollowGameObject>();
        base.Start();
        ball = this.transform.Find("Sphere");
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0))
        {
            firstPositon = Input.mousePosition;
        }
        // A zero anchor means no press began this frame sequence, so steering is skipped until
        // the next press; the ball still rolls on.
        if (Input.GetMouseButton(0) && firstPositon != Vector2.zero)
        {
            NowMousePositon = Input.mousePosition;
            // Only the drag's direction counts, not its length: screen x maps to world x and
            // screen y to world z.
            DeltaMousePositon = (NowMousePositon - firstPositon);
            DeltaMousePositon = DeltaMousePositon.normalized;

            direction = new Vector3(DeltaMousePositon.x, 0, DeltaMousePositon.y);
        }
        if (Input.GetMouseButtonUp(0))
        {
            firstPositon = Vector2.zero;
        }

        // Mode 1 uses a fixed speed of 6; any other mode takes moveSpeed from
        // GameManager.gameData.
        if (gameModel == 1)
            MoveBall(direction, 6.0f);
        else
        {
            MoveBall(direction, GameManager.gameData.moveSpeed);
        }
    }

    /// <summary>
    /// Runs after all movement, so the arrow's world rotation is reset to identity each frame
    /// however the ball turned.
    /// </summary>
    void LateUpdate()
    {
        if (arrows != null)
            arrows.transform.rotation = Quaternion.Euler(Vector3.zero);

    }

    private void NormalMove(Vector3 direction, float speed)
    {
        transform.position += direction * Time.deltaTime * runFactor * speed;

        transform.LookAt(transform.position + direction);
    }


    private void MoveBall(Vector3 direction, float speed)
    {
        // The child's world rotation is saved before LookAt turns the root and is then reassigned,
        // so heading changes alone don't turn the visible ball; only the roll below does.
        Quaternion rotation = transform.GetChild(0).rotation;

        transform.LookAt(transform.position + direction);
        Debug.DrawLine(transform.position, transform.position + 3 * transform.forward, Color.red);

        // With d the distance moved this frame and θ = d / (π·scale/2), the quaternion (axis·sin
        // θ, cos θ) turns by 2θ about Cross(up, direction): d = 0.5 at scale 1 gives θ ≈ 0.318, a
        // turn of about 0.64 rad.
        float CroSin = Mathf.Sin(Time.deltaTime * runFactor * speed / ((Mathf.PI * transform.localScale.x / 2)));
        float CroCos = Mathf.Cos(Time.deltaTime * runFactor * speed / ((Mathf.PI * transform.localScale.x / 2)));

        transform.position += direction * Time.deltaTime * runFactor * speed;

        Vector3 rotate = Vector3.Cross(Vector3.up, direction) * CroSin;
        // Multiplying on the left applies the roll in world space on top of the saved rotation.
        transform.GetChild(0).rotation = new Quaternion(rotate.x, rotate.y, rotate.z, CroCos) * rotation;
    }


    void OnTriggerEnter(Collider other)
    {
        GameObjectManager.inst.Collide(this.gameObject, other.gameObject);
    }

    void OnCollisionEnter(Collision collision) {
        GameObjectManager.inst.Collide(this.gameObject, collision.gameObject);
    }


    public void Growth(int type)//type  1 : 滚雪球   2:碰碰球
    {
        if (type == 1)
        {
            // Mode 1 stops at level 20; the new size comes from DataManager's per-level table and
            // the centre is set to half the height.
            if (lv >= 20)
                return;
            ++lv;
            Vector3 size = GetScale(lv);
            this.transform.localScale = size;
            transform.localPosition = new Vector3(transform.localPosition.x, size.y / 2, transform.localPosition.z);

            cameraControl.AimGrowth(type,lv);
            LvUpFx();
        }
        else
        {
            if (lv >= 10)
                return;

            // Mode 2 scale is f(lv) = 0.07·(lv·lv/2 + 0.5·lv − 1) + 1, with lv·lv/2 in integer
            // division, and the centre rises by half the growth. From lv 3 to 4, f goes from 1.315
            // to 1.63, so the ball moves up 0.1575.
            float lastoffset = -(0.07f * ((lv * lv / 2) + 0.5f * lv - 1) + 1f);
            ++lv;
            lastoffset += 0.07f * ((lv * lv / 2) + 0.5f * lv - 1) + 1f;
            Vector3 size = Vector3.one*(0.07f * ((lv * lv / 2) + 0.5f * lv - 1) + 1f);
            this.transform.localScale = size;
            transform.localPosition += new Vector3(0, lastoffset / 2, 0);

            cameraControl.AimGrowth(type, lv);
            LvUpFx();
        }

        // The trail lasts as many seconds as the ball's x scale, so bigger balls leave longer
        // trails.
        TR.time = transform.localScale.x;
    }

    Vector3 GetScale(int lv)
    {
        return (DataManager.inst.GetSizeByLv(lv)*Vector3.one);
    }

    public override void BeDestroy(Vector3 ballPostion, bool IsShowFX = true)
    {
        base.BeDestroy(ballPostion, IsShowFX);
        cameraControl.LongShake(0.6f, 4, 0.8f);
    }
    
    public void AddScore(int score)
    {
        AddScore("+" + score);
    }

    public void AddScore(string msg)
    {
        GameObject text = Instantiate(DataManager.inst.scenceText, transform);
        text.transform.localPosition = Vector3.up * 0.9f;
        (text.transform.GetChild(0) as RectTransform).anchoredPosition = Vector2.zero;
        text.transform.GetChild(0).GetComponent<Text>().text = msg;
        // Text scale falls as the ball grows, to offset the parent's scale: a ball of scale 2
        // gives 3.3.
        text.transform.localScale = Vector3.one *3.5f - transform.localScale/10;
        text.transform.GetComponent<LookAtCamera>().camera = Camera.main.transform;
        
        // Over one second the text drifts outward to 1.5 times its offset and fades to
        // transparent, and it is destroyed when the fade completes.
        text.transform.DOLocalMove(text.transform.localPosition * 1.5f, 1);
        text.transform.GetChild(0).GetComponent<Text>().DOColor(new Color(1, 1, 1, 0), 1).OnComplete(() =>
        {
            Destroy(text);
        });
        Destroy(text.transform.GetChild(0).GetComponent<Outline>());
    }
}
