/*
 * Builds small scenes in code (a floor, bodies, a player and the game's components) and steps them
 * through the host to check what physics makes of them: a gun's damage, knockback and bullet mark,
 * a frog's landing and leap, an explosion's delayed radius damage, and the player's walk and jump.
 * Each test resets the shared host world in its constructor. It then loads a scene whose setup
 * lambda captures the objects it asserts on. Keys are pressed through Host.Hold and
 * RulesTests.Tap, and played sounds are read back by name.
 */
using Sonity;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    public PhysicsTests() => Host.Reset();

    static SoundEvent Sound(string name)
    {
        SoundEvent e = ScriptableObject.CreateInstance<SoundEvent>();
        e.name = name;
        return e;
    }

    static T Body<T>(string name, Vector3 at) where T : Component
    {
        GameObject o = new GameObject(name);
        o.transform.position = at;
        o.AddComponent<Rigidbody>().useGravity = false;
        return o.AddComponent<T>();
    }

    /// <summary>
    /// A 40 by 40 slab of height 1 on layer 8, centred 0.5 below the origin, so its top lies at y =
    /// 0, and the ground masks below, 1 &lt;&lt; 8, select exactly that layer.
    /// </summary>
    static void Floor()
    {
        GameObject f = new GameObject("floor") { layer = 8 };
        f.transform.position = Vector3.down * 0.5f;
        f.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
    }

    // A player with its feet at `at`, its Gun, Health and input, facing +x.
    static PlayerController Player(Vector3 at)
    {
        GameObject o = new GameObject("player") { tag = "Player" };
        o.transform.position = at;
        Rigidbody r = o.AddComponent<Rigidbody>();
        r.useGravity = false;
        CapsuleCollider c = o.AddComponent<CapsuleCollider>();
        c.center = Vector3.up;
        c.radius = 0.4f;
        PlayerInput i = o.AddComponent<PlayerInput>();
        (i.RunButton, i.JumpButton, i.CrouchButton, i.ReloadButton) = (KeyCode.LeftShift, KeyCode.Space, KeyCode.LeftControl, KeyCode.R);
        // An invincibility time of 100 means only the first hit in a test counts against this
        // Health.
        o.AddComponent<Health>().With("invincibilityTime", 100);
        Transform pointer = o.Child("pointer").transform;
        // A yaw of 90 degrees turns the pointer's forward from +z to +x, and both the gun's shoot
        // point and the controller's movement use this pointer.
        pointer.rotation = Quaternion.Euler(0, 90, 0);
        o.Child("gun").AddComponent<Gun>().With("pInput", i).shootPoint = pointer;
        return o.AddComponent<PlayerController>().With("rbod", r).With("playerInput", i).With("forwardPointer", pointer)
            .With("capCol", c).With("ground", (LayerMask)(1 << 8)).With("moveSpeed", 40).With("speedLimit", 5).With("friction", 5)
            .With("jumpForce", 5).With("playerJumpAudio", Sound("jump")).With("playerLandAudio", Sound("land"));
    }

    [Fact]
    public void ShotHurtsPushesAndMarksTheBodyOrMisses()
    {
        Gun g = null;
        Health h = null;
        Host.Load("s", () =>
        {
            GameObject hole = Host.Prefab("hole");
            BulletImpact b = hole.AddComponent<BulletImpact>().With("reflection", hole.Child("r").transform);
            GameObject p = new GameObject("p");
            PlayerInput i = p.AddComponent<PlayerInput>();
            g = p.AddComponent<Gun>().With("pInput", i).With("ammo", 5).With("bulletHole", b);
            g.shootPoint = p.transform;
            h = Body<Health>("target", Vector3.forward * 5).With("knockbackResistance", 0.5f);
            h.gameObject.AddComponent<BoxCollider>();
        });
        string shots = "";
        // Appends "hit " with a trailing space and "miss" without one, so two shots in that order
        // read "hit miss".
        g.OnFired += (hit, _) => shots += hit ? "hit " : "miss";
        Host.Frame();
        RulesTests.Tap(KeyCode.Mouse0);
        Assert.Equal(5, h.HealthCurrent);
        Assert.True(h.GetComponent<Rigidbody>().velocity.z > 0);
        BulletImpact mark = h.GetComponentInChildren<BulletImpact>();
        // With a unit box centred at z = 5, the near face lies at 5 - 0.5 = 4.5, which is where
        // the mark is expected.
        Assert.Equal(-0.5f, mark.transform.position.z - h.transform.position.z, 3);
        // Facing -z leaves nothing in the line of fire.
        g.shootPoint.rotation = Quaternion.Euler(0, 180, 0);
        RulesTests.Tap(KeyCode.Mouse0);
        Assert.Equal("hit miss", shots);
    }

    [Fact]
    public void FrogLandsThenJumpsAtThePlayerAndHurtsItOnce()
    {
        Frog f = null;
        PlayerController p = null;
        Host.Load("s", () =>
        {
            Floor();
            p = Player(new Vector3(4, 0, 0));
            // The frog starts 1 above the floor's top, so it first falls and lands, while the
            // player stands 4 units along +x.
            GameObject o = new GameObject("frog");
            o.transform.position = Vector3.up;
            o.AddComponent<BoxCollider>();
            o.AddComponent<Animator>();
            f = o.AddComponent<Frog>().With("groundedMask", (LayerMask)(1 << 8)).With("jumpForceMin", 5).With("jumpForceMax", 5)
                .With("jumpCooldown", 0.2f).With("targetInaccuracy", 0).With("sizeMin", 1).With("frogScreamAudio", Sound("scream"));
        });
        int lands = 0;
        f.OnFrogLand += () => lands++;
        Rigidbody b = f.GetComponent<Rigidbody>();
        Host.Run(1);
        Assert.Equal(1, lands);
        while (b.velocity.y <= 0) Host.Frame();
        Assert.True(b.velocity.x > 1);
        Host.Run(3);
        Assert.Equal(9, p.GetComponent<Health>().HealthCurrent);
        // Putting the frog 3 units above the player for a second contact must cost nothing more,
        // since the first hit's invincibility still holds.
        f.transform.position = new Vector3(4, 3, 0);
        Host.Run(1);
        Assert.Equal(9, p.GetComponent<Health>().HealthCurrent);
    }

    [Fact]
    public void ExplosionHurtsOnlyInsideItsRadiusAfterItsDelay()
    {
        Health e = null, near = null, far = null;
        Host.Load("s", () =>
        {
            e = Body<Health>("barrel", Vector3.zero).With("healthMax", 1);
            e.gameObject.AddComponent<Animator>();
            e.gameObject.AddComponent<Explosive>().With("delay", 0.5f).With("radius", 3).With("damage", 4)
                .With("visual", e.gameObject.Child("visual")).With("explosionAudio", Sound("boom")).With("explosionCallOutAudio", Sound("call"));
            near = new GameObject("near").AddComponent<Health>();
            near.transform.position = Vector3.right * 2;
            near.gameObject.AddComponent<BoxCollider>();
            // A clone of near placed at x = 6, outside the radius of 3, while near at x = 2 lies
            // inside it.
            far = Object.Instantiate(near, Vector3.right * 6, Quaternion.identity);
        });
        Host.Frame();
        e.InflictDamage(1, Vector3.zero, Vector3.zero);
        // 0.4 s falls short of the 0.5 s delay, so near is untouched, and after 0.2 s more the
        // blast has taken 4 from near's 10, leaving 6.
        Host.Run(0.4f);
        Assert.Equal(10, near.HealthCurrent);
        Host.Run(0.2f);
        Assert.Equal((6f, 10f), (near.HealthCurrent, far.HealthCurrent));
    }

    [Fact]
    public void PlayerStandsWalksAlongItsPointerAndJumps()
    {
        PlayerController p = null;
        Host.Load("s", () =>
        {
            Floor();
            p = Player(Vector3.zero);
        });
        Host.Run(0.1f);
        Assert.True(p.Grounded);
        Host.Hold(KeyCode.W, true);
        Host.Run(0.5f);
        Host.Hold(KeyCode.W, false);
        Vector3 at = p.transform.position;
        Assert.True(at.x > 0.5f && Mathf.Abs(at.z) < 0.01f);
        // Drains the sounds played so far, so the last check sees only what the jump and the
        // landing play.
        SoundEvent.TakePlayed();
        RulesTests.Tap(KeyCode.Space);
        Host.Run(0.1f);
        Assert.True(!p.Grounded && p.transform.position.y > 0.1f);
        Host.Run(1.5f);
        Assert.True(p.Grounded);
        Assert.Equal(new[] { "jump", "land" }, SoundEvent.TakePlayed());
    }
}
