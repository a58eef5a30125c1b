/*
 * Drives a breakout paddle: the pointer moves it sideways within a clamped range, a ball leaving
 * its collider starts a short vertical bounce, and a repeating coroutine fires rockets while that
 * is switched on. Update records presses and runs the bounce, while FixedUpdate applies pointer
 * movement using the press that Update captured. A size change replaces the whole object with a
 * different prefab, copies the rocket and mirror flags across, and points the static Instance at
 * the new copy.
 */
using System.Collections;
using UnityEngine;
using System;

[Serializable]
public class Boundary
{
    public float xMin, xMax, zMin, zMax;
}

public class PlayerController : MonoBehaviour
{
    private static PlayerController instance;

    public PaddleSizeType paddleSize = PaddleSizeType.Normal;

    public GameObject paddleSmall;
    public GameObject paddleNormal;
    public GameObject paddleBig;

    public RocketController rocket;
    public Transform rocketShoot;

    public BackgroundColor bg;

    public bool flipX = false;

    public float minVelocity = 5f;
    public float maxVelocity = 10f;

    public bool isMoveByMouse = true;

    public float amplitude = 0.5f;
    public float speed = 3.0f;
    public bool animHit = false;
    public bool shootRocket = false;

    public Boundary boundary;
    
    /// <summary>
    /// World y above which pointer input is ignored; OnDrawGizmosSelected draws it in the editor as
    /// a horizontal line.
    /// </summary>
    public float maxY = 0f;

    /// <summary>
    /// Offset from the pointer to the paddle, captured at each press so the paddle keeps its
    /// relative position instead of jumping under the pointer.
    /// </summary>
    private Vector3 p_ofs;
    private bool pressed = false;

    private bool lock_move = false;

    private Camera cam;

    /// <summary>
    /// Bounce phase in degrees, and the resting position the bounce oscillates from.
    /// </summary>
    private float angle = 0.0f;
    private Vector3 startPos;

    public static PlayerController Instance
    {
        get { return instance; } 
    }

    void Awake()
    {
        // The first paddle to wake becomes Instance. Copies made by SetSize wake while Instance is
        // still set, so SetSize has to assign Instance itself.
        if (instance == null)
            instance = this;
    }

    // Use this for initialization
    void Start()
    {
        lock_move = false;
        cam = Camera.main;
        startPos = transform.position;

        // The loop runs until this object is destroyed, so a replaced paddle's loop stops and the
        // new paddle starts its own.
        StartCoroutine("Shoot");
    }

    IEnumerator Shoot()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.8f);

            if (shootRocket)
            {
                RocketController obj_r = Instantiate(rocket, rocketShoot.position, Quaternion.identity) as RocketController;
                obj_r.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0); 
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // a press is kept for the next physics step, which a frame may not have
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            pressed = true;

        if (animHit)
        {
            // Height follows half a sine wave. With amplitude 0.5 and speed 3, angle reaches 90
            // after 30 frames at the 0.5 peak and reaches 180 after 60 frames, which ends the
            // bounce.
            transform.position = new Vector3(transform.position.x, startPos.y + amplitude * Mathf.Sin(Mathf.Deg2Rad * angle), startPos.z);
            angle += speed;

            if (angle >= 180)
            {
                animHit = false;
                angle = 0;

                // Snaps back exactly to the rest height, because the last sampled angle need not
                // land on a zero of the sine.
                transform.position = new Vector3(transform.position.x, startPos.y, startPos.z);
            }
        }
    }

    void FixedUpdate()
    {
        if (!isMoveByMouse || lock_move || GameController.instance.isGameOver)
            return;

        Vector3 screenPosition = Vector3.zero;

        // Mirroring flips x about the screen centre, so moving the pointer right moves the paddle
        // left.
        if (flipX)
            screenPosition = cam.ScreenToWorldPoint(new Vector3(Screen.width - Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane));
        else
            screenPosition = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane));

        // Pointer input counts only below maxY. Above it the paddle holds still, and any stored
        // press waits until the pointer comes back down.
        if (screenPosition.y < maxY)
        {
            // A new press recaptures the offset. For example, a paddle at x 2 and a press at world
            // x 0.5 give an offset of 1.5, so dragging the pointer to 1 puts the paddle at 2.5.
            if (pressed || Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                p_ofs = GetComponent<Rigidbody2D>().position - new Vector2(screenPosition.x, screenPosition.y);
            pressed = false;

            screenPosition.z += p_ofs.z;
            screenPosition.x += p_ofs.x;

            // Only x changes; y and z are kept, so this does not override the bounce height set in
            // Update.
            transform.position = new Vector3
            (
                Mathf.Clamp(screenPosition.x, boundary.xMin, boundary.xMax),
                transform.position.y,
                transform.position.z
            );
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        // Ignoring exits during a bounce keeps startPos from being taken while the paddle is
        // mid-air.
        if (!animHit && (coll.gameObject.tag == ("Ball")))
        {
            startPos = transform.position;

            animHit = true;
        }                   
    }

    public void LockMove()
    {
        lock_move = true;
    }

    public void UnlockMove()
    {
        lock_move = false;
    }

    public void IncSize()
    {
        // Steps one enum value toward Big; at the end of the range the checks make the call do
        // nothing.
        if (paddleSize >= PaddleSizeType.Small && paddleSize < PaddleSizeType.Big)
            SetSize(paddleSize + 1);
    }

    public void DecSize()
    {
        if (paddleSize <= PaddleSizeType.Big && paddleSize > PaddleSizeType.Small)
            SetSize(paddleSize - 1);
    }

    public void ShootRocketOn()
    {
        shootRocket = true;
    }

    public void ShootRocketOff()
    {
        shootRocket = false;
    }

    public void SwapDirections()
    {
        flipX = true;
    }

    public void SetSize(PaddleSizeType pst)
    {
        // Asking for the current size is a no-op, so no replacement object is spawned.
        if (pst == paddleSize)
            return;

        GameObject obj_new = null;

        switch (pst)
        {
            case PaddleSizeType.Small:
                obj_new = Instantiate(paddleSmall, transform.position, Quaternion.identity) as GameObject;
                break;
            case PaddleSizeType.Normal:
                obj_new = Instantiate(paddleNormal, transform.position, Quaternion.identity) as GameObject;
                break;
            case PaddleSizeType.Big:
                obj_new = Instantiate(paddleBig, transform.position, Quaternion.identity) as GameObject;
                break;
        }

        if (obj_new != null)
        {
            // The new paddle's paddleSize comes from its own prefab. Only the rocket and mirror
            // flags are carried over, and its Start sets lock_move back to false.
            PlayerController ctrl = obj_new.GetComponent<PlayerController>();
            ctrl.shootRocket = shootRocket;
            ctrl.flipX = flipX;
            instance = ctrl;

            // Destroying this object also ends its Shoot coroutine.
            Destroy(this.gameObject);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;

        // The line extends one unit past each x limit, so the cutoff stays visible beyond the
        // clamp range.
        Gizmos.DrawLine(new Vector3(boundary.xMin - 1f, maxY), new Vector3(boundary.xMax + 1f, maxY));
    }
}
