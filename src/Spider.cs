/*
 * Drives one spider in a top-down arena: each frame Update turns leg keys for the player, or a
 * random steering and charging routine for computer spiders, into z torque and forward force on
 * the Rigidbody and calls Move on Leg objects. Holding Space, or an AI charge timer, builds charge
 * that Lunge spends as a burst with temporarily raised mass, which Update restores after 0.4
 * seconds. Update halts play while GD.active is false and marks the spider dead once it passes
 * WebCreator's death distance. When only one spider is alive, Update moves it to the center and
 * reports it to SpiderSpawner as winner. Power-up triggers grow the spider, and collisions push
 * other bodies.
 */
using UnityEngine;

public class Spider : MonoBehaviour
{
    /// <summary>
    /// Segment between two consecutive line renderer positions, compared in isLineCollide.
    /// </summary>
    struct myLine
    {
        public Vector3 StartPoint;
        public Vector3 EndPoint;
    };

    /// <summary>
    /// Assigned in Start, so with several spiders it refers to whichever ran Start last.
    /// </summary>
    public static Spider Instance;
    private Rigidbody rb;
    public Sprite[] bodies;
    public SpriteRenderer bodySpriteRenderer;
    private LineRenderer lineRenderer;
    private TrailRenderer trailRenderer;
    public GameObject body;
    public Material[] mats;
    /// <summary>
    /// Index into GD.colors for this spider's color, and the value passed to SetWinner; the spawner
    /// sets it to the spawn order.
    /// </summary>
    public int matIndex;
    private int spiderIndex;
    private ParticleSystem ps;
    private ParticleSystem.EmissionModule emission;
    private ParticleSystem.MinMaxCurve rateOverTime;
    private ParticleSystem.MainModule mainModule;
    private float delay;
    /// <summary>
    /// Reduced modulo bodies.Length in Start and SetBodyIndex, e.g. 9 with 8 sprites selects sprite
    /// 1.
    /// </summary>
    public int bodyIndex;
    public AudioClip[] crunches;
    public AudioClip[] impacts;
    public AudioClip[] jumps;
    public AudioClip[] lunges;
    public AudioClip chargeClip;
    private AudioSource audioSource;
    private Color matColor;
    /// <summary>
    /// Accumulated charge in seconds, clamped to 0..1; while nonzero it doubles player turning
    /// torque and blocks player forward pushes.
    /// </summary>
    private float charge;
    private bool movedToCenter;

    /// <summary>
    /// Key at position k drives rLegs[k] and adds positive z torque; keys and legs need matching
    /// counts.
    /// </summary>
    KeyCode[] rKeys = {
        KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.Semicolon
    };
    public Leg[] rLegs = new Leg[4];
    /// <summary>
    /// Key at position k drives lLegs[k] and adds negative z torque.
    /// </summary>
    KeyCode[] lKeys = {
        KeyCode.F, KeyCode.D, KeyCode.S, KeyCode.A
    };
    public Leg[] lLegs = new Leg[4];
    private Vector3 currentLineStart = Vector3.zero;
    public float speedModifier = 1;

    /// <summary>
    /// Multiplies lunge force and lunge mass; Start overwrites the inspector value with 2 for the
    /// player and 1 otherwise.
    /// </summary>
    public float strengthModifier = 3;
    float speed = 30000;
    /// <summary>
    /// Seconds left in a computer spider's current charge; while positive it blocks forward pushes
    /// and random retargeting.
    /// </summary>
    private float chargeLeft;
    /// <summary>
    /// Seconds left in the lunge window; once it is zero or below, Update restores rb.mass to
    /// curMass.
    /// </summary>
    private float lunging;
    private bool jumping;
    private float jumpForce = 1000000;
    public GameObject target;
    private float lungeSpeed = 400000;
    private float angleSpeed = 4500;
    public bool playerControlled = true;
    public bool alive = true;
    public bool real = true;
    /// <summary>
    /// Computer spiders start by heading to the center and switch between defending and attacking
    /// by their distance ratio.
    /// </summary>
    private bool defending = true;
    /// <summary>
    /// Seconds until another impact sound may play.
    /// </summary>
    private float impactCoolDown;
    /// <summary>
    /// Base mass without the lunge boost; power-ups add to it so the restore after a lunge keeps
    /// their gain.
    /// </summary>
    private float curMass = 1f;

    /// <summary>
    /// Reads components and applies the color at matIndex to trail, body and particles; the
    /// emission and main module structs are kept because Unity's module structs write through to
    /// the particle system, so later edits in Update take effect.
    /// </summary>
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        matColor = GD.colors[matIndex];
        Instance = this;
        rb = GetComponent<Rigidbody>();
        trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.material.color = matColor;
        trailRenderer.sortingLayerName = "Default";
        trailRenderer.enabled = true;
        if (real)
        {
            // Starting from no rotation, turns about z by the angle toward the origin minus 90 so
            // transform.up faces the center; e.g. a spider at (0, -40) gets angle 90 and is not
            // turned.
            transform.RotateAround(transform.position, Vector3.forward, AngleInDeg(transform.position, Vector3.zero) - 90);
        }
        bodyIndex %= bodies.Length;
        bodySpriteRenderer.sprite = bodies[bodyIndex];
        bodySpriteRenderer.color = matColor;
        ps = GetComponent<ParticleSystem>();
        emission = ps.emission;
        mainModule = ps.main;
        rateOverTime = emission.rateOverTime;

        mainModule.startColor = matColor;
        rb.maxAngularVelocity = 6;
        // Computer spiders wait this many seconds before their first move.
        delay = Random.Range(1f, 3f);
        if (!real)
        {
            trailRenderer.enabled = false;
        }

        if (playerControlled)
        {
            strengthModifier = 2;
        }
        else
        {
            strengthModifier = 1;
        }
    }

    public void SetBodyIndex(int index)
    {
        // A modulo wrap, e.g. index 10 with 8 bodies selects sprite 2; only the sprite changes,
        // not the color.
        bodyIndex = index % bodies.Length;
        bodySpriteRenderer.sprite = bodies[bodyIndex];
    }

    public void SetColorIndex(int index)
    {
        // Changes only the body color; trail, particles and matColor keep the color chosen in
        // Start.
        bodySpriteRenderer.color = GD.colors[index];
    }

    void Update()
    {
        // Spiders that are not real take leg keys purely for animation, before the GD.active gate,
        // so their legs respond even while play is halted.
        if (!real)
        {
            var a = 0;
            foreach (var legKey in lKeys)
            {
                if (Input.GetKeyDown(legKey))
                {
                    lLegs[a].Move();
                }

                a++;
            }

            a = 0;
            foreach (var legKey in rKeys)
            {
                if (Input.GetKeyDown(legKey))
                {
                    rLegs[a].Move();
                }

                a++;
            }
        }

        // While GD.active is false nothing below runs, including the cooldown and lunge timers.
        if (!GD.active)
        {
            return;
        }

        var i = 0;
        var mass = rb.mass;
        // A dead spider moves along its local z at 100 units per second and spins 360 degrees per
        // second while all legs move every frame; it returns before any other logic.
        if (!alive)
        {
            transform.Translate(new Vector3(0, 0, 100 * Time.deltaTime));
            transform.Rotate(0, 0, 360 * Time.deltaTime);
            for (var j = 0; j < lLegs.Length; j++)
            {
                lLegs[j].Move();
                rLegs[j].Move();
            }

            return;
        }

        // Death needs at least two spiders alive, so the last one cannot die; Vector2.Distance
        // drops z, so only x and y count.
        if (GD.aliveSpiderCount > 1 &&
            Vector2.Distance(transform.position, Vector3.zero) > WebCreator.shared.DeathDistance())
        {
            alive = false;

            // Lets the player end the round early with Enter in SpiderSpawner.
            if (playerControlled)
            {
                SpiderSpawner.shared.SetSkippable();
            }


            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                renderer.sortingLayerName = "Lines";
            }

            return;
        }

        // A jump ends once z rises above -0.1: z is pinned there, z velocity zeroed, gravity
        // switched off and z position and x/y rotation frozen again.
        if (jumping)
        {
            if (transform.position.z > -0.1f)
            {
                var pos = transform.position;
                pos.z = -0.1f;
                transform.position = pos;

                var vel = rb.velocity;
                vel.z = 0;
                jumping = false;
                rb.velocity = vel;
                rb.useGravity = false;
                rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX |
                               RigidbodyConstraints.FreezeRotationY;
            }
        }

        // The sole survivor glides to (0, 0, -1) and resets rotation over 1 second, then reports
        // its matIndex as winner; movedToCenter makes this happen once.
        if (GD.aliveSpiderCount == 1)
        {
            if (!movedToCenter)
            {
                movedToCenter = true;
                var target = Vector3.zero;
                target.z = -1;
                AnimationHelper.AnimatePosition(gameObject, target, 1, () => { });
                AnimationHelper.AnimateRotation(gameObject, Vector3.zero, 1, () => { });
                SpiderSpawner.shared.SetWinner(matIndex);
            }
        }
        else if (playerControlled)
        {
            // Each newly pressed key adds torque of -4500 × speedModifier × mass² × deltaTime,
            // doubled while jumping or charging, plus a forward push only when neither applies; i
            // tracks the key position so the matching leg moves.
            foreach (var legKey in lKeys)
            {
                if (Input.GetKeyDown(legKey))
                {
                    rb.AddTorque(
                        0,
                        0, 
                        (-angleSpeed * speedModifier) * mass * mass * (jumping || charge != 0 ? 2 : 1) * Time.deltaTime);
                    if (!jumping && charge == 0)
                    {
                        rb.AddForce(transform.up * (speed * speedModifier) * mass * Time.deltaTime);
                    }

                    lLegs[i].Move();
                }

                i++;
            }

            i = 0;
            // Mirrors the left keys with positive z torque.
            foreach (var legKey in rKeys)
            {
                if (Input.GetKeyDown(legKey))
                {
                    rb.AddTorque(0, 0,
                        (angleSpeed * speedModifier) * mass * mass *
                        (jumping || charge != 0 ? 2 : 1) * Time.deltaTime);
                    if (!jumping && charge == 0)
                    {
                        rb.AddForce(transform.up * (speed * speedModifier) * mass * Time.deltaTime);
                    }

                    rLegs[i].Move();
                }

                i++;
            }

            // Pressing Space starts the particles in the spider's color and plays the charge clip.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                emission.enabled = true;
                mainModule.startColor = matColor;
                audioSource.clip = chargeClip;
                audioSource.Play();
            }

            if (Input.GetKey(KeyCode.Space))
            {
                // Holding Space adds elapsed time up to 1; particles grow from size 1.8 to 2.8 and
                // speed 0 to 3, turning white at full charge.
                charge += Time.deltaTime;
                charge = Mathf.Clamp(charge, 0, 1);
                if (charge >= 1)
                {
                    mainModule.startColor = Color.white;
                }

                mainModule.startSize = 1.8f + charge * 1f;
                mainModule.startSpeed = charge * 3;
            }
            else if (Input.GetKeyUp(KeyCode.Space))
            {
                // On release the particles stop and Lunge receives twice the held charge, e.g. 0.5
                // seconds gives Lunge(1.0); Lunge clamps it to 0.2..2.
                emission.enabled = false;
                mainModule.startSpeed = 0;
                mainModule.startSize = 0;
                if (charge > 0.2f)
                {
                    Lunge(charge * 2f);
                }
                else
                {
                    Lunge(charge * 2);
                }

                // Clearing charge lets normal turning and forward pushes resume.
                charge = 0;
            }
        }
        else
        {
            // Computer spiders do nothing until the random start delay runs out.
            if (delay > 0)
            {
                delay -= Time.deltaTime;
            }
            else
            {
                if (target)
                {
                    // Drops a target that is a power-up or spider whose alive flag is false.
                    PowerUp powerUp = target.GetComponent<PowerUp>();
                    if (powerUp && !powerUp.alive)
                    {
                        target = null;
                    }

                    Spider spider = target ? target.GetComponent<Spider>() : null;
                    if (spider && !spider.alive)
                    {
                        target = null;
                    }
                }

                // Picks a new target when there is none or, when not charging, with a 1 in 1000
                // chance per frame.
                if (!target || (chargeLeft <= 0 && Random.Range(0, 1000) < 1))
                {
                    GetTarget();
                }

                Vector3 targetPos = target ? target.transform.position : Vector3.zero;
                // Distance from the origin as a fraction of the death distance: 0 at the center, 1
                // where the spider dies.
                var toCenter = Vector3.Distance(transform.position, Vector3.zero) /
                               WebCreator.shared.DeathDistance();
                // Inside 0.3, defending stops with chance about 1 − toCenter per frame (at 0.1,
                // draws 11..99 of 0..99 pass, 89%); beyond 0.7, attacking turns back to defending
                // with chance about toCenter (at 0.8, draws 0..79 pass, 80%).
                if (defending)
                {
                    targetPos = Vector3.zero;
                    if (toCenter < 0.3f)
                    {
                        if (Random.Range(0, 100) > toCenter * 100)
                        {
                            defending = false;
                        }
                    }
                }
                else
                {
                    if (toCenter > 0.7f)
                    {
                        if (Random.Range(0, 100) < toCenter * 100)
                        {
                            targetPos = Vector3.zero;
                            defending = true;
                        }
                    }
                }

                if (Random.Range(0, 100) < 50)
                {
                    // On half the frames, both angles get the same shift so only their difference
                    // matters; right is true when heading minus target, wrapped to 0..360, exceeds
                    // 180, e.g. heading 0 and target 90 give 270, so torque is positive. Torque
                    // scales with mass, not its square as for the player.
                    var headingAngle = (AngleInDeg(Vector3.zero, transform.up) + 720) % 360 - 180;
                    var targetAngle = (AngleInDeg(transform.position, targetPos) + 720) % 360 - 180;
                    var right = (headingAngle - targetAngle + 360) % 360 > 180;
                    rb.AddTorque(
                        0,
                        0,
                        (-angleSpeed * speedModifier) * mass * Time.deltaTime * (right ? -1 : 1));
                    if (chargeLeft <= 0)
                    {
                        // Forward push is a random fraction of the full one, skipped while
                        // charging.
                        rb.AddForce(
                            transform.up * (speed * speedModifier) * mass * Time.deltaTime *
                            Random.Range(0, 1f));
                    }
                }

                // Each leg moves independently with a 40% chance per frame.
                for (var j = 0; j < lLegs.Length; j++)
                {
                    if (Random.Range(0, 100) < 40)
                    {
                        lLegs[j].Move();
                    }

                    if (Random.Range(0, 100) < 40)
                    {
                        rLegs[j].Move();
                    }
                }

                // Charge builds as for the player while chargeLeft runs down; at zero the spider
                // lunges with twice the built charge, e.g. a 0.5 second charge gives Lunge(1.0),
                // and the particles stop.
                if (chargeLeft > 0)
                {
                    charge += Time.deltaTime;
                    charge = Mathf.Clamp(charge, 0, 1);
                    mainModule.startSize = 1.8f + charge * 1f;
                    mainModule.startSpeed = charge * 3;
                    if (charge >= 1)
                    {
                        mainModule.startColor = Color.white;
                    }

                    chargeLeft -= Time.deltaTime;
                    if (chargeLeft <= 0)
                    {
                        Lunge(charge * 2);
                        emission.enabled = false;
                        mainModule.startSpeed = 0;
                        mainModule.startSize = 0;
                        charge = 0;
                    }
                }
                else
                {
                    // Starts a charge with a 5 in 1000 chance per frame, lasting 0.1 to 1.2
                    // seconds; the particle color is reset since a full charge left it white.
                    if (Random.Range(0, 1000) < 5)
                    {
                        chargeLeft = Random.Range(.1f, 1.2f);
                        emission.enabled = true;
                        mainModule.startColor = matColor;
                    }
                }
            }
        }

        // Both timers keep falling below zero; only their sign is checked.
        impactCoolDown -= Time.deltaTime;

        lunging -= Time.deltaTime;
        // Restores mass once the lunge window is over.
        if (lunging <= 0)
        {
            rb.mass = curMass;
        }
    }

    /// <summary>
    /// Clamps charge to 0.2..2, raises mass to curMass × strengthModifier and pushes with
    /// lungeSpeed × strengthModifier × charge × mass × deltaTime; for the player (modifier 2,
    /// curMass 1, charge 2) that is 400000 × 2 × 2 × 2 = 3,200,000 × deltaTime. The raised mass
    /// also strengthens OnCollisionEnter pushes until Update restores it.
    /// </summary>
    private void Lunge(float charge)
    {
        charge = Mathf.Clamp(charge, 0.2f, 2.0f);
        rb.mass = curMass * strengthModifier;
        var mass = rb.mass;
        audioSource.clip = lunges[Random.Range(0, lunges.Length)];
        audioSource.Play();


        rb.AddForce(transform.up * (lungeSpeed * strengthModifier*charge) * mass * Time.deltaTime);
        lunging = 0.4f;

        for (var i = 0; i < lLegs.Length; i++)
        {
            lLegs[i].Move();
            rLegs[i].Move();
        }
    }

    /// <summary>
    /// Ignored while already jumping; otherwise unfreezes z position, enables gravity and pushes
    /// along −z scaled by mass, and Update ends the jump when z comes back above -0.1.
    /// </summary>
    private void Jump()
    {
        if (jumping)
        {
            return;
        }

        for (var i = 0; i < lLegs.Length; i++)
        {
            lLegs[i].Move();
            rLegs[i].Move();
        }

        audioSource.clip = jumps[Random.Range(0, jumps.Length)];
        audioSource.Play();

        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        jumping = true;
        rb.useGravity = true;
        rb.AddForce(new Vector3(0f, 0f, -jumpForce * rb.mass * Time.deltaTime));
    }

    /// <summary>
    /// Direction from vec1 to vec2 in radians via Atan2 of the y and x differences, in −π..π; z is
    /// ignored.
    /// </summary>
    public static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }

    /// <summary>
    /// Same direction in degrees, e.g. from the origin to (0, 1) gives 90.
    /// </summary>
    public static float AngleInDeg(Vector3 vec1, Vector3 vec2)
    {
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }

    /// <summary>
    /// Unsigned angle with the sign of the cross product's y component; Mathf.Sign returns 1 for
    /// zero, so vectors lying in the xy plane give a non-negative result.
    /// </summary>
    private float SignedAngle(Vector3 a, Vector3 b)
    {
        var angle = Vector3.Angle(a, b);
        return angle * Mathf.Sign(Vector3.Cross(a, b).y);
    }

    /// <summary>
    /// A power-up is activated on this spider, plays a crunch, grows x and y scale by 0.2, adds 0.2
    /// to both current and base mass, and is passed to GD.DestroyPowerUp.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        PowerUp powerUp = col.GetComponent<PowerUp>();
        if (powerUp)
        {
            powerUp.Activate(this);
            audioSource.clip = crunches[Random.Range(0, crunches.Length)];
            audioSource.Play();
            Vector3 scale = transform.localScale;
            scale += new Vector3(0.2f, 0.2f, 0f);
            transform.localScale = scale;
            rb.mass += 0.2f;
            curMass += 0.2f;
            GD.DestroyPowerUp(powerUp);
        }
    }

    /// <summary>
    /// GD.GetTarget may return null, in which case Update steers toward the origin.
    /// </summary>
    private void GetTarget()
    {
        target = GD.GetTarget(this);
    }

    /// <summary>
    /// Builds consecutive segments from the positions and tests each against the last segment,
    /// excluding itself; on the first hit the line is cut to i + 1 points. E.g. 5 points give 4
    /// segments, and segments 0 to 2 are tested against segment 3.
    /// </summary>
    bool isLineCollide()
    {
        if (lineRenderer.positionCount < 2)
        {
            return false;
        }

        var count = lineRenderer.positionCount - 1;
        myLine[] MyLines = new myLine[count];
        myLine myLine;
        if (count > 1)
        {
            for (var i = 0; i < count; i++)
            {
                MyLines[i].StartPoint = lineRenderer.GetPosition(i);
                MyLines[i].EndPoint = lineRenderer.GetPosition(i + 1);
            }
        }

        for (var i = 0; i < count - 1; i++)
        {
            myLine.StartPoint = lineRenderer.GetPosition((lineRenderer.positionCount) - 2);
            myLine.EndPoint = lineRenderer.GetPosition((lineRenderer.positionCount) - 1);

            if (isLinesIntersect(MyLines[i], myLine))
            {
                lineRenderer.positionCount = (i + 1);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Equal when x and y match exactly; z is ignored.
    /// </summary>
    bool checkPoints(Vector3 pointA, Vector3 pointB)
    {
        return (pointA.x == pointB.x && pointA.y == pointB.y);
    }

    /// <summary>
    /// Segments sharing an endpoint never count, so polyline neighbours are skipped; otherwise they
    /// count as intersecting when their x ranges and y ranges both overlap.
    /// </summary>
    bool isLinesIntersect(myLine L1, myLine L2)
    {
        if (checkPoints(L1.StartPoint, L2.StartPoint) || checkPoints(L1.StartPoint, L2.EndPoint) ||
            checkPoints(L1.EndPoint, L2.StartPoint) || checkPoints(L1.EndPoint, L2.EndPoint))
            return false;
        return
            Mathf.Max(L1.StartPoint.x, L1.EndPoint.x) >= Mathf.Min(L2.StartPoint.x, L2.EndPoint.x) &&
            Mathf.Max(L2.StartPoint.x, L2.EndPoint.x) >= Mathf.Min(L1.StartPoint.x, L1.EndPoint.x) &&
            Mathf.Max(L1.StartPoint.y, L1.EndPoint.y) >= Mathf.Min(L2.StartPoint.y, L2.EndPoint.y) &&
            Mathf.Max(L2.StartPoint.y, L2.EndPoint.y) >= Mathf.Min(L1.StartPoint.y, L1.EndPoint.y);
    }

    /// <summary>
    /// Pushes the other body at the first contact point along this spider's heading with speed × 30
    /// × mass, so a lunging spider with raised mass hits harder; the impact sound plays at most
    /// every 0.4 seconds and never over another clip.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        Rigidbody body = collision.gameObject.GetComponent<Rigidbody>();
        if (body)
        {
            body.AddForceAtPosition(transform.up * rb.velocity.magnitude * 30f * rb.mass,
                collision.contacts[0].point);
            if (impactCoolDown <= 0 && !audioSource.isPlaying)
            {
                audioSource.clip = impacts[Random.Range(0, impacts.Length)];
                audioSource.Play();
                impactCoolDown = 0.4f;
            }
        }
    }
}
