/*
 * Builds the Game scene in code: the scene handler, timer and controller, a floor, the player rig
 * with camera and gun, the HUD, the frog spawner, the extinguisher shelf and the interactive
 * devices. GameScene calls the helpers in an order that matters, because later pieces are wired to
 * components made earlier: the gun comes from Player before the crosshair exists, and the
 * controller and spawner are passed into Controls. Animation events attached with AddEvent call
 * the named methods on the components of the Animator's own object after a trigger. Positions
 * given to Make are local to the parent, so offsets add up along the rig.
 */
using System;
using System.Collections.Generic;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    private static AnimationCurve Linear(float from, float to)
    {
        return new AnimationCurve(new Keyframe(0, from), new Keyframe(1, to));
    }

    private static void GameScene()
    {
        SceneHandlerObject();
        Make("Timer", Vector3.zero).AddComponent<GameTimer>().gameObject.tag = "Timer";
        // The controller is kept for Controls, whose kill and destroy buttons call its methods.
        GameController controller = Make("GameController", Vector3.zero).AddComponent<GameController>()
            .With("deathCalloutAudio", Sound("frog death callout")).With("maxFrogs", 25).With("killOnMaxReached", true);

        GameObject floor = Make("Floor", new Vector3(0, -0.5f, 0));
        floor.layer = Ground;
        // A 60 by 60 slab one unit thick centred at y -0.5, so its top lies at y 0, the height
        // where the player starts.
        floor.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
        MeshRenderer floorRenderer = floor.AddComponent<MeshRenderer>();
        Material floorMaterial = new Material("Floor");
        // The renderer holds two materials but RandomizeFloor gets only the first, Floor;
        // MaterialSwitch gets the renderer holding both, and Show prints both on one renderer
        // line.
        floorRenderer.sharedMaterials = new[] { floorMaterial, new Material("Poster") };
        floor.AddComponent<RandomizeFloor>().With("material", floorMaterial)
            .With("colors", new List<Color> { new Color(0.2f, 0.5f, 0.2f), new Color(0.6f, 0.5f, 0.3f), new Color(0.4f, 0.4f, 0.5f) });
        floor.AddComponent<MaterialSwitch>().With("meshRenderer", floorRenderer);

        // Player must come before the HUD: the crosshair needs its Gun, and its GunAnimator only
        // gets the crosshair below, once that exists.
        GameObject player = Player();
        Gun gun = player.GetComponentInChildren<Gun>();
        GameObject ui = Make("UI", Vector3.zero);
        GameObject crosshair = Make("Crosshair", Vector3.zero, ui);
        Text(crosshair, "CrosshairMark", "+");
        crosshair.AddComponent<CrosshairAnimator>().With("animator", crosshair.AddComponent<Animator>()).With("gun", gun);
        player.GetComponentInChildren<GunAnimator>().With("crosshair", crosshair.transform);

        // The Animator is fetched with GetComponent, not added, so the object from Host.Prefab
        // must already carry one, else AddEvent fails on null.
        GameObject indicator = Host.Prefab("AmmoIndicator");
        indicator.AddComponent<AmmoIndicator>().With("animationCount", 2).With("bulletIndicatorAddAudio", Sound("bullet indicator"));
        // A quarter second after the Remove trigger, Destroy is called on this object's
        // components.
        indicator.GetComponent<Animator>().AddEvent("Remove", 0.25f, "Destroy");
        GameObject ammo = Make("AmmoCounter", new Vector3(300, -200, 0), ui);
        // The pivot is made outside Make, so it has no parent and keeps the default position.
        ammo.AddComponent<AmmoCounter>().With("indicator", indicator.GetComponent<AmmoIndicator>())
            .With("pivot", (RectTransform)new GameObject("AmmoPivot", typeof(RectTransform)).transform);

        GameObject health = Make("HealthUI", Vector3.zero, ui);
        health.AddComponent<Animator>();
        health.AddComponent<HealthUI>().With("fillImage", Make("HealthFill", Vector3.zero, health).AddComponent<Image>());
        GameObject frogs = Make("FrogUI", Vector3.zero, ui);
        frogs.AddComponent<Animator>();
        frogs.AddComponent<FrogUI>().With("fillImage", Make("FrogFill", Vector3.zero, frogs).AddComponent<Image>())
            .With("killsText", Text(frogs, "Kills", ""));
        GameObject message = Make("MessageUI", Vector3.zero, ui);
        message.AddComponent<Animator>();
        message.AddComponent<MessageUI>().With("messageText", Text(message, "Message", ""));
        // The TimeText label is made under UI itself, not under the Time object that holds UITime.
        Make("Time", Vector3.zero, ui).AddComponent<UITime>().With("textMesh", Text(ui, "TimeText", ""));
        GameObject death = Make("DeathMenu", Vector3.zero, ui);
        // Disable runs 0.3 seconds after the Out trigger.
        death.AddComponent<Animator>().AddEvent("Out", 0.3f, "Disable");
        death.AddComponent<DeathMenu>();
        Text(death, "DeathText", "You died | ReloadScene | ExitScene | Close");
        // Starts inactive, so Show leaves the menu and its text out until something activates it;
        // PlayerAnimation holds it meanwhile.
        death.SetActive(false);
        player.GetComponent<PlayerAnimation>().With("deathScreen", death);
        // Main Menu is one of the two names Scenes.Register gives to Host.
        Make("BackButton", Vector3.zero, ui).AddComponent<LoadScene>().With("sceneToLoad", "Main Menu");

        SpawnSomeFrogsForMePlease spawnSome = Spawner();
        // The extinguisher template reaches the PlayerInventory added in Player, and Controls runs
        // last since it needs the controller and spawner made above.
        player.GetComponent<PlayerInventory>().With("fireExtinguisher", Extinguishers());
        Controls(controller, spawnSome);
    }

    // The player, his camera rig and his gun, as the player prefab would hold them.
    private static GameObject Player()
    {
        GameObject player = Make("Player", new Vector3(0, 0, -10));
        player.tag = "Player";
        player.layer = PlayerLayer;
        Rigidbody body = player.AddComponent<Rigidbody>();
        // Gravity is off on this body, drag slows it, and frozen rotation keeps physics from
        // tipping the capsule.
        body.useGravity = false;
        body.drag = 2f;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.4f;
        PlayerInput input = player.AddComponent<PlayerInput>();
        // Mouse button 0 is the left and 1 the right; the KeyCode names here are what the down, up
        // and press commands take, in any case, such as press R or down LeftShift.
        input.ShootMouseButton = 0;
        input.InteractMouseButton = 1;
        input.InteractButton = KeyCode.E;
        input.RunButton = KeyCode.LeftShift;
        input.JumpButton = KeyCode.Space;
        input.ReloadButton = KeyCode.R;
        input.CrouchButton = KeyCode.LeftControl;
        Transform pointer = Make("ForwardPointer", Vector3.zero, player).transform;
        // ForwardPointer is shared: PlayerController gets it as forwardPointer and CameraAim as
        // its rotation axis. The ground mask 1 << 8 is 256, the Floor's layer.
        PlayerController controller = player.AddComponent<PlayerController>().With("moveSpeed", 40f).With("speedLimit", 5f)
            .With("friction", 5f).With("jumpForce", 5f).With("rbod", body).With("playerInput", input).With("forwardPointer", pointer)
            .With("capCol", capsule).With("ground", (LayerMask)(1 << Ground)).With("physMatSlide", new PhysicMaterial { name = "Slide" })
            .With("physMatNoSlide", new PhysicMaterial { name = "NoSlide" })
            .With("playerJumpAudio", Sound("player jump")).With("playerLandAudio", Sound("player land"));
        // Show prints this as health Player: 10 at the start.
        Health health = player.AddComponent<Health>().With("healthMax", 10f).With("invincibilityTime", 1f)
            .With("knockbackResistance", 0.5f).With("damageAudio", Sound("player hurt"));

        GameObject head = Make("Head", new Vector3(0, 1.6f, 0), player);
        GameObject tilt = Make("Tilt", Vector3.zero, head);
        GameObject cameraObject = Make("Main Camera", Vector3.zero, tilt);
        // The MainCamera tag is how Camera.main finds this camera, which gives Show its field of
        // view line.
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        // The chain is Player, Head at (0, 1.6, 0), Tilt, Main Camera, then GunHolder at (0.3,
        // -0.3, 0.5); with nothing rotated the holder sits at world (0.3, 1.3, -9.5).
        GameObject holder = Make("GunHolder", new Vector3(0.3f, -0.3f, 0.5f), cameraObject);
        // CameraAim sits on Head but is given Tilt to turn.
        CameraAim aim = head.AddComponent<CameraAim>().With("sensitivityX", 1f).With("sensitivityY", 1f).With("mouseDeltaClamp", 180f)
            .With("accX", 0.05f).With("accY", 0.05f).With("accZ", 0.1f).With("accTurnRot", 5f).With("rotZAmount", 0.02f)
            .With("playerInput", input).With("rotateAroundThisAxis", pointer).With("turnThis", tilt.transform).With("pCont", controller);
        // The shake is given the GunHolder as child; its amplitude curve runs from 1 at time 0
        // down to 0 at time 1.
        CameraShake shake = cameraObject.AddComponent<CameraShake>().With("child", holder.transform).With("gunShake", 0.5f)
            .With("movementCurve", Linear(0, 1)).With("amplitudeCurve", Linear(1, 0));
        holder.AddComponent<GunSway>().With("pInput", input).With("pCont", controller).With("smooth", 10f).With("swayMultiplier", 1f)
            .With("smoothTranslate", 10f).With("multiplierTranslate", 0.001f).With("moveMultiplier", 0.05f).With("animCurve", Linear(0, 1));

        GameObject hole = Host.Prefab("BulletHole");
        GameObject effect = Make("ImpactEffect", Vector3.zero, hole);
        hole.AddComponent<BulletImpact>().With("reflection", Make("Reflection", Vector3.zero, hole).transform)
            .With("impactAudio", Sound("bullet impact")).With("effect", effect).With("effectLifetime", 0.5f);
        hole.AddComponent<Destroy>().With("destroyTime", 5f);

        GameObject gunObject = Make("Gun", Vector3.zero, holder);
        // With nothing rotated the muzzle lands at world (0.3, 1.35, -9.2): the holder's (0.3,
        // 1.3, -9.5) plus (0, 0.05, 0.3).
        Transform muzzle = Make("Muzzle", new Vector3(0, 0.05f, 0.3f), gunObject).transform;
        Gun gun = gunObject.AddComponent<Gun>().With("shootCooldown", 0.2f).With("spread", 0.01f).With("ammo", 6).With("damage", 5f)
            .With("knockback", 10f).With("bulletHole", hole.GetComponent<BulletImpact>()).With("pInput", input);
        // shootPoint is the camera and gunShootPoint the muzzle; these two are public fields, set
        // directly rather than through With.
        gun.shootPoint = cameraObject.transform;
        gun.gunShootPoint = muzzle;
        // This Animator sits on the player root, not on the gun; GunAnimator is given it, and the
        // events added below call methods on the player object's components.
        Animator playerAnimator = player.AddComponent<Animator>();
        GunAnimator gunAnimator = gunObject.AddComponent<GunAnimator>().With("pInput", input).With("gun", gun).With("animator", playerAnimator)
            .With("shake", shake).With("shootPosition", muzzle).With("gunAudio", Sound("gunshot")).With("gunHandleAudio", Sound("gun handle"))
            .With("gunClickAudio", Sound("dry click")).With("gunLastRoundAudio", Sound("last round"))
            .With("bulletLine", Make("BulletLine", Vector3.zero, gunObject).AddComponent<LineRenderer>());
        // The gun's own Animator holds only this event; at time 0, HideSmoke runs on the first
        // Update after a Shoot trigger.
        gunObject.AddComponent<Animator>().AddEvent("Shoot", 0f, "HideSmoke");
        gunObject.AddComponent<SmokeEffect>().With("height", 0.3f).With("resolution", 20).With("magnitude", 0.01f).With("frequency", 1f)
            .With("speed", 0.1f).With("particleMinDistance", 0.01f).With("gunAnim", gunAnimator).With("root", muzzle)
            .With("smokeLine", Make("Smoke", Vector3.zero, gunObject).AddComponent<LineRenderer>());

        GameObject speedLines = Make("SpeedLines", new Vector3(0, 0, 1), cameraObject);
        speedLines.AddComponent<SpeedLineFixer>();
        // The buttons and switch in Controls lie about 2 to 2.1 units from the camera's start at
        // (0, 1.6, -10), within interactionDistance 3; the Target lies about 11.7 away.
        Interactor interactor = Make("Interactor", Vector3.zero, cameraObject).AddComponent<Interactor>()
            .With("interactionDistance", 3f).With("playerInput", input).With("interactionOrigin", cameraObject.transform);
        GameObject hand = Make("RightHand", new Vector3(0.3f, -0.4f, 0.6f), cameraObject);
        hand.SetActive(false);
        player.AddComponent<PlayerInventory>().With("throwForce", 8f).With("torqueForce", 5f).With("rightHand", hand.transform)
            .With("pInput", input).With("interactor", interactor).With("forwardRef", Make("ThrowPoint", new Vector3(0, 0, 0.8f), cameraObject).transform)
            .With("throwAudio", Sound("throw")).With("pickUpAudio", Sound("pick up"));
        PlayerAnimation animation = player.AddComponent<PlayerAnimation>().With("mainCamera", camera).With("cAim", aim).With("health", health)
            .With("gun", holder.transform).With("gunAnimator", gunAnimator).With("speedLines", speedLines.AddComponent<ParticleSystem>());
        animation.playerWalkingAudio = Sound("footstep");
        animation.playerRunningAudio = Sound("running footstep");
        animation.playerRunningWindAudio = Sound("running wind");
        animation.playerTurningClothAudio = Sound("cloth");
        animation.playerFullReloadAudio = Sound("full reload");
        animation.playerQuickReloadAudio = Sound("quick reload");

        // The clips of the player's rig and their events.
        Func<Animator, bool> empty = a => a.GetInteger("ammo") == 0;
        // The condition is checked when reload is triggered, using the ammo integer at that
        // moment, and an ammo never set reads as 0. With 0 the full path plays: audio at 0,
        // HandleGun at 1 and ForceCloseSlide at 1.6 seconds; otherwise audio at 0 and HandleGun at
        // 0.6.
        playerAnimator.AddEvent("reload", 0f, "PlayFullReloadAudio", empty);
        playerAnimator.AddEvent("reload", 1f, "HandleGun", empty);
        playerAnimator.AddEvent("reload", 1.6f, "ForceCloseSlide", empty);
        playerAnimator.AddEvent("reload", 0f, "PlayQuickReloadAudio", a => !empty(a));
        playerAnimator.AddEvent("reload", 0.6f, "HandleGun", a => !empty(a));
        playerAnimator.AddEvent("shootOneLeft", 0.05f, "ForceOpenSlide");
        // StepSFX fires after each 0.4 seconds spent grounded with speedRatio above 0.2; the count
        // restarts whenever that fails, so steps come at 0.4, 0.8 and so on of steady motion.
        playerAnimator.AddRepeatingEvent(0.4f, "StepSFX", a => a.GetBool("grounded") && a.GetFloat("speedRatio") > 0.2f);
        // Half a second after dead the look and crosshair are disabled, and AnnounceDeath follows
        // at one second.
        playerAnimator.AddEvent("dead", 0.5f, "DisableCameraLook");
        playerAnimator.AddEvent("dead", 0.5f, "DisableCrosshair");
        playerAnimator.AddEvent("dead", 1f, "AnnounceDeath");
        return player;
    }

    // The frog spawner with its start zone, spawn points, waves and frog prefab.
    private static SpawnSomeFrogsForMePlease Spawner()
    {
        GameObject frog = Host.Prefab("Frog");
        // The frog sits on layer 10; its groundedMask, like the player's, is 256 for the Ground
        // layer.
        frog.layer = FrogLayer;
        Rigidbody body = frog.AddComponent<Rigidbody>();
        body.drag = 4f;
        body.angularDrag = 0.5f;
        BoxCollider box = frog.AddComponent<BoxCollider>();
        box.size = new Vector3(0.6f, 0.4f, 0.6f);
        box.center = new Vector3(0, 0.2f, 0);
        Health health = frog.AddComponent<Health>().With("healthMax", 5f).With("invincibilityTime", 0.1f)
            .With("knockbackResistance", 0.5f).With("damageAudio", Sound("frog hurt"));
        Animator animator = frog.AddComponent<Animator>();
        // Three seconds after Die, Destroy is called on the frog's components.
        animator.AddEvent("Die", 3f, "Destroy");
        Frog prefab = frog.AddComponent<Frog>().With("jumpForceMin", 4f).With("jumpForceMax", 6f).With("jumpAngleMin", 0.4f)
            .With("jumpAngleMax", 0.6f).With("targetInaccuracy", 1f).With("hitKnockback", 3f).With("airDrag", 0.2f)
            .With("groundedMask", (LayerMask)(1 << Ground)).With("floatForceIncrease", 2f)
            .With("deathParticle", Make("DeathParticle", Vector3.zero, frog).transform)
            .With("frogScreamAudio", Sound("frog scream")).With("frogDieAudio", Sound("frog die")).With("frogHitSound", Sound("frog hit"));
        frog.AddComponent<FrogAnimator>().With("animator", animator).With("frog", prefab).With("frogHealth", health);

        GameObject spawner = Make("FrogSpawner", new Vector3(0, 0, -4));
        BoxCollider zone = spawner.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(6, 2, 2);
        // The trigger spans x -3 to 3, y 0 to 2 and z -5 to -3, between the player's start at z
        // -10 and the spawn points at z 10 to 12.
        zone.center = new Vector3(0, 1, 0);
        List<Transform> points = new List<Transform>
        {
            Make("SpawnPoint1", new Vector3(0, 1, 12)).transform,
            Make("SpawnPoint2", new Vector3(-8, 1, 10)).transform,
            Make("SpawnPoint3", new Vector3(8, 1, 10)).transform
        };
        // Both waves use the same frog: initialDelay 2, 3 frogs and timeBetween 1 for the first,
        // initialDelay 3 and 5 frogs for the second, eight in all; the second curve rises to 0.5.
        List<WaveData> waves = new List<WaveData> { Wave(prefab, 2f, 3, 1f, Linear(0, 0)), Wave(prefab, 3f, 5, 1f, Linear(0, 0.5f)) };
        spawner.AddComponent<FrogSpawner>().With("spawnPoints", points).With("waves", waves).With("frogDefault", prefab);
        // This component shares the spawner object and is what SpawnButton calls.
        return spawner.AddComponent<SpawnSomeFrogsForMePlease>();
    }

    private static WaveData Wave(Frog frog, float initialDelay, int frogAmount, float timeBetween, AnimationCurve reduction)
    {
        WaveData wave = ScriptableObject.CreateInstance<WaveData>().With("initialDelay", initialDelay).With("frogAmount", frogAmount)
            .With("frogTypes", new List<Frog> { frog }).With("timeBetween", timeBetween).With("timeReductionCurve", reduction);
        wave.name = "Wave";
        return wave;
    }

    // The extinguisher prefab and the spawner that delivers it onto a shelf above the way past the start zone.
    private static GameObject Extinguishers()
    {
        GameObject extinguisher = Host.Prefab("FireExtinguisher");
        extinguisher.AddComponent<Rigidbody>().drag = 2f;
        BoxCollider box = extinguisher.AddComponent<BoxCollider>();
        box.size = new Vector3(0.5f, 0.8f, 0.5f);
        box.center = new Vector3(0, 0.4f, 0);
        // healthMax 1 is below the gun's damage of 5.
        extinguisher.AddComponent<Health>().With("healthMax", 1f).With("knockbackResistance", 0.5f);
        extinguisher.AddComponent<Explosive>().With("delay", 0.5f).With("force", 10f).With("radius", 5f).With("damage", 5f)
            .With("destroyTime", 1f).With("visual", Make("ExtinguisherVisual", Vector3.zero, extinguisher))
            .With("explosionAudio", Sound("explosion")).With("explosionCallOutAudio", Sound("explosion callout"));
        extinguisher.AddComponent<Animator>();
        UnityEvent used = new UnityEvent();
        // This Destroy is set not to destroy after time, and its DestroyMe is wired to the
        // Interactable's OnInteracted.
        used.AddListener(extinguisher.AddComponent<Destroy>().With("destroyAfterTime", false), "DestroyMe", 0f);
        extinguisher.AddComponent<Interactable>().With("interactionCooldown", 0.5f).With("OnInteracted", used);

        GameObject shelf = Make("Shelf", new Vector3(0, 1.9f, 0));
        BoxCollider shelfBox = shelf.AddComponent<BoxCollider>();
        shelfBox.size = new Vector3(0.6f, 0.1f, 0.6f);
        shelfBox.center = new Vector3(0, 0.05f, 0);
        shelf.AddComponent<FireExtinguisherSpawner>().With("objectToSpawn", extinguisher)
            .With("spawnPos", Make("ExtinguisherSpot", new Vector3(0, 0.1f, 0), shelf).transform)
            .With("fireExtinguisherSpawnAudio", Sound("extinguisher delivered"))
            .With("indicator", Text(shelf, "ExtinguisherIndicator", "v").gameObject);
        return extinguisher;
    }

    // The arena's buttons and switches around the player's start, wired to the methods they use.
    private static void Controls(GameController controller, SpawnSomeFrogsForMePlease spawnSome)
    {
        InteractButton test = Device<InteractButton>("TestButton", new Vector3(-2, 1.6f, -10));
        // The tester is added to the button's own object.
        Wire(test, "OnInteracted", test.gameObject.AddComponent<InteractionTester>(), "ChangeColor");
        InteractSwitch lockSwitch = Device<InteractSwitch>("Switch", new Vector3(0, 1.6f, -12));
        // Turning the switch on calls Lock and off calls Unlock on TestButton; Show prints its
        // state as switch Switch: on or off.
        Wire(lockSwitch, "OnTurnOn", test, "Lock");
        Wire(lockSwitch, "OnTurnOff", test, "Unlock");
        Wire(Device<InteractButton>("KillButton", new Vector3(-1.5f, 1.6f, -11.5f)), "OnInteracted", controller, "KillAllFrogs");
        Wire(Device<InteractButton>("DestroyButton", new Vector3(1.5f, 1.6f, -8.5f)), "OnInteracted", controller, "DestroyAllFrogs");
        Wire(Device<InteractButton>("SpawnButton", new Vector3(1.5f, 1.6f, -11.5f)), "OnInteracted", spawnSome, "SpawnThoseFroggies");
        ElectronicsInteractable target = Device<ElectronicsInteractable>("Target", new Vector3(-6, 1.6f, 0));
        // Target's box grows from Device's 0.8 to 1, and its Health of 100 is added after Device
        // returns.
        target.GetComponent<BoxCollider>().size = Vector3.one;
        Wire(target, "OnInteracted", target.gameObject.AddComponent<InteractionTester>(), "ChangeColor");
        target.gameObject.AddComponent<Health>().With("healthMax", 100f);
    }

    private static T Device<T>(string name, Vector3 position) where T : Interactable
    {
        // Each device is a root object with a 0.8 box and a material named after it, so Show's
        // renderer line names it; T must derive from Interactable.
        GameObject device = Make(name, position);
        device.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
        device.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
        return device.AddComponent<T>().With("interactionCooldown", 0.5f);
    }

    private static void Wire(Interactable device, string unityEvent, Component target, string method)
    {
        // A fresh UnityEvent with one listener, given by target and method name, is handed to the
        // device under the event field's name.
        UnityEvent wired = new UnityEvent();
        wired.AddListener(target, method);
        device.With(unityEvent, wired);
    }
}
