/*
 * Checks the game's rule-keeping components one at a time: health clamping, invincibility and
 * death, ammo and reloads, a wave's spawn timing, interaction cooldown and locking, a switch
 * driving a timer through its events, the scene handler's fade and return, and the timer itself.
 * Time advances through Host.Frame and Host.Run, or, for WaveData, through the elapsed time passed
 * in, so each expected value is the sum of the waits before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class RulesTests
{
    public RulesTests() => Host.Reset();

    /// <summary>
    /// Holds the key for one frame and releases it for the next, so a component sees one press
    /// followed by one release; PhysicsTests uses it too.
    /// </summary>
    internal static void Tap(KeyCode k)
    {
        Host.Hold(k, true);
        Host.Frame();
        Host.Hold(k, false);
        Host.Frame();
    }

    [Fact]
    public void HealthClampsHealsIgnoresHitsInWindowAndDies()
    {
        Health h = null;
        Host.Load("s", () => h = new GameObject("h").AddComponent<Health>().With("invincibilityTime", 0.5f));
        int deaths = 0;
        h.OnDeath += _ => deaths++;
        Host.Frame();
        // The second hit lands inside the 0.5 s invincibility window of the first and is ignored,
        // so 10 - 4 = 6.
        h.InflictDamage(4, Vector3.zero, Vector3.zero);
        h.InflictDamage(4, Vector3.zero, Vector3.zero);
        Assert.Equal(6, h.HealthCurrent);
        Host.Run(0.6f);
        // Negative damage is expected to heal, but only up to the maximum: 6 + 20 is clamped to
        // 10.
        h.InflictDamage(-20, Vector3.zero, Vector3.zero);
        Assert.Equal(10, h.HealthCurrent);
        Assert.Equal(0, deaths);
        Host.Run(0.6f);
        // 50 damage would go below zero, but health stops at 0 and OnDeath fires once.
        h.InflictDamage(50, Vector3.zero, Vector3.zero);
        Assert.Equal(0, h.HealthCurrent);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void GunShootsThenClicksEmptyThenReloads()
    {
        Gun g = null;
        Host.Load("s", () =>
        {
            GameObject o = new GameObject("p");
            PlayerInput i = o.AddComponent<PlayerInput>();
            i.ReloadButton = KeyCode.R;
            g = o.AddComponent<Gun>().With("ammo", 1).With("reloadTimeEmpty", 0.5f).With("pInput", i);
            g.shootPoint = o.transform;
        });
        int fired = 0, empty = 0;
        g.OnFired += (h, p) => fired++;
        g.OnTryShootEmpty += () => empty++;
        Host.Frame();
        Tap(KeyCode.Mouse0);
        Assert.Equal((0, 1), (g.Ammo, fired));
        Tap(KeyCode.Mouse0);
        Assert.Equal((1, 1), (empty, fired));
        // The tap itself spends two frames, and 0.3 s after them the 0.5 s empty reload is still
        // running, and 0.2 s more completes it.
        Tap(KeyCode.R);
        Host.Run(0.3f);
        Assert.Equal(0, g.Ammo);
        Host.Run(0.2f);
        Assert.Equal(1, g.Ammo);
    }

    [Fact]
    public void WaveWaitsInitialDelayThenShrinkingGapsThenFinishes()
    {
        Frog f = Host.Prefab("f").AddComponent<Frog>();
        WaveData w = ScriptableObject.CreateInstance<WaveData>().With("initialDelay", 2).With("frogAmount", 2)
            .With("frogTypes", new List<Frog> { f }).With("timeReductionCurve", new AnimationCurve(new Keyframe(0, 0.25f)));
        // 1.5 s falls short of the 2 s initial delay, and the next 0.5 s reaches it and yields the
        // first frog.
        Assert.Null(w.UpdateGetFrog(1.5f));
        Assert.Same(f, w.UpdateGetFrog(0.5f));
        // After that, 0.5 s is not enough for the second frog but 0.25 s more is, and with
        // frogAmount 2 reached the wave reports finished.
        Assert.Null(w.UpdateGetFrog(0.5f));
        Assert.False(w.finished);
        Assert.Same(f, w.UpdateGetFrog(0.25f));
        Assert.True(w.finished);
    }

    [Fact]
    public void InteractableRefusesWhileCoolingOrLocked()
    {
        Interactable i = null;
        Host.Load("s", () => i = new GameObject("i").AddComponent<Interactable>().With("interactionCooldown", 0.5f));
        // The cooldown also runs from the start, so a use at once is refused.
        Assert.Null(i.Interact());
        Host.Run(0.6f);
        Assert.Same(i, i.Interact());
        Assert.Null(i.Interact());
        Host.Run(0.6f);
        i.Lock();
        Assert.Null(i.Interact());
        i.Unlock();
        Assert.Same(i, i.Interact());
    }

    [Fact]
    public void SwitchTurnsOnThenOffFiringItsEventsOnlyWhenTheUseIsAccepted()
    {
        GameObject o = new GameObject("o");
        GameTimer t = o.AddComponent<GameTimer>();
        InteractSwitch s = o.AddComponent<InteractSwitch>().With("interactionCooldown", 0.5f);
        s.OnTurnOn = new UnityEvent();
        s.OnTurnOff = new UnityEvent();
        // Listeners are given as a component and a method name, which UnityEvent.Invoke calls
        // through Host.Call when the switch fires the event.
        s.OnTurnOn.AddListener(t, "StartTimer");
        s.OnTurnOff.AddListener(t, "StopTimer");
        Host.Run(0.6f);
        s.Interact();
        Assert.True(s.turnedOn && t.Running);
        Assert.Null(s.Interact());
        Host.Run(0.6f);
        s.Lock();
        Assert.Null(s.Interact());
        Assert.True(s.turnedOn && t.Running);
        s.Unlock();
        s.Interact();
        Assert.False(s.turnedOn || t.Running);
    }

    [Fact]
    public void SceneHandlerFadesOutLoadsAndGoesBack()
    {
        SceneHandler s = null;
        Host.RegisterScene("b", () => new GameObject("b"));
        Host.Load("a", () =>
        {
            GameObject o = new GameObject("fader");
            // The fader's animator fires its Load event 0.5 s into FadeOut, so the scene changes
            // between the 0.4 s and 0.6 s checks.
            o.AddComponent<Animator>().AddEvent("FadeOut", 0.5f, "Load");
            s = o.AddComponent<SceneHandler>();
        });
        s.LoadScene("b");
        Host.Run(0.4f);
        Assert.Equal("a", Host.SceneName);
        Host.Run(0.2f);
        Assert.Equal("b", Host.SceneName);
        Assert.True(s.GetComponent<Animator>().GetBool("FadeIn"));
        // first keeps the handler that made the trip, and afterwards s is expected to read as null
        // while SceneHandler.Instance still equals first.
        SceneHandler first = s;
        first.LoadLast();
        Host.Run(0.6f);
        Assert.Equal("a", Host.SceneName);
        Assert.True(s == null && SceneHandler.Instance == first);
    }

    [Fact]
    public void TimerCountsOnlyWhileRunningAndResets()
    {
        GameTimer t = new GameObject("t").AddComponent<GameTimer>();
        Host.Run(0.5f);
        Assert.Equal(0, t.CurrentTime);
        t.StartTimer();
        Host.Run(1);
        t.StopTimer();
        Host.Run(1);
        Assert.Equal(1, t.CurrentTime, 3);
        t.ResetTimer();
        Assert.Equal(0, t.CurrentTime);
    }
}
