/*
 * Builds one scene of decorative clickable components on small boxes, then exercises each one with
 * clicks, direct calls and timed waits. IdleAnd gives each object an animator with an Idle state
 * plus a one-second state per trigger that returns to Idle, so waits just over a second let a
 * click animation finish. The steps run in order through glass, toy, multi-animator, mandrake,
 * behaviour and icon, potion and scroll. Later steps rely on earlier waits having let prior
 * animations end. The behaviour and icon-select boxes share one icon object, so the icon's state
 * carries from one to the other.
 */
using UnityEngine;
using Xunit;

public class ClickableTests
{
    /// <summary>
    /// For each trigger name t, adds a one-second state named t + "Anim", a transition from Idle
    /// fired by trigger t, and an untriggered transition back to Idle. For example, "Hop" gives
    /// HopAnim, entered on the Hop trigger and returning to Idle when it ends.
    /// </summary>
    private static RuntimeAnimatorController IdleAnd(GameObject go, params string[] triggers)
    {
        RuntimeAnimatorController c = ContainerScene.Animated(go, ("Idle", 1f, true));
        foreach (string t in triggers)
        {
            c.AddState(t + "Anim", 1f);
            c.AddTransition("Idle", t + "Anim", trigger: t).AddTransition(t + "Anim", "Idle");
        }
        return c;
    }

    [Fact]
    public void J29_DecorativeClickables()
    {
        ContainerScene scene = World.Start(level: "Empty");
        MagnifyingGlass glass = null; ClickableAnimator toy = null; ClickableMultiAnimator multi = null; MandrakeClick mandrake = null;
        CreatureBehaviourClick behaviour = null; ScrollIconSelect iconSelect = null; SpellBook_Icon icon = null; PotionExplode potion = null;
        Scroll scroll = null; BoxCollider mandrakePot = null;
        // Objects are built inside World.Scene and stored in the outer locals, so the assertions
        // after it can reach them.
        World.Scene(() =>
        {
            glass = ContainerScene.Box<MagnifyingGlass>("Glass", new Vector3(-1, 0, 3), Vector3.one * 0.4f);
            IdleAnd(glass.gameObject, "OnClick", "Appear", "Disappear");
            glass.gameObject.AddComponent<GvrAudioSource>().clip = ContainerScene.Clip("glass");
            glass.kShadowCard = World.With<ShadowCardCurve>("GlassShadow", typeof(MeshRenderer));
            glass.kShadowCard.kAlphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
            toy = ContainerScene.Box<ClickableAnimator>("Toy", new Vector3(0, 0, 3), Vector3.one * 0.4f);
            IdleAnd(toy.gameObject, "OnClick");
            multi = ContainerScene.Box<ClickableMultiAnimator>("Multi", new Vector3(1, 0, 3), Vector3.one * 0.4f);
            IdleAnd(multi.gameObject, "Hop", "Spin");
            multi.accompanyingSoundSource = multi.gameObject.AddComponent<GvrAudioSource>();
            multi.animations = new[]
            {
                new AnimationData { triggerName = "Hop", accompanyingSound = ContainerScene.Clip("hop") },
                new AnimationData { triggerName = "Spin", accompanyingSound = ContainerScene.Clip("spin") },
            };
            mandrakePot = ContainerScene.Box<BoxCollider>("MandrakePot", new Vector3(0, 1, 3), Vector3.one * 0.4f);
            mandrake = mandrakePot.gameObject.AddComponent<MandrakeClick>();
            mandrake.video = Enclosures.Video<GraphornClips>("Title");
            mandrake.mandrakeAudio = mandrake.gameObject.AddComponent<GvrAudioSource>();
            mandrake.mandrakeAudio.clip = ContainerScene.Clip("mandrake");
            // A LEVEL_MANAGER-tagged object carrying a LevelManager is created in the same scene,
            // next to the spell-book icon setup.
            GameObject level = new GameObject("Level") { tag = "LEVEL_MANAGER" };
            level.AddComponent<LevelManager>();
            icon = World.With<SpellBook_Icon>("Icon", typeof(MeshRenderer));
            icon.particleOnSelected = new GameObject("Selected").AddComponent<ParticleSystem>();
            icon.textureOnHover = new Texture2D(1, 1) { name = "hover" };
            behaviour = ContainerScene.Box<CreatureBehaviourClick>("Behaviour", new Vector3(-1, 1, 3), Vector3.one * 0.4f);
            behaviour.icon = icon.gameObject;
            iconSelect = ContainerScene.Box<ScrollIconSelect>("IconSelect", new Vector3(1, 1, 3), Vector3.one * 0.4f);
            iconSelect.icon = icon.gameObject;
            potion = World.With<PotionExplode>("Potion");
            potion.Flask = new GameObject("Flask");
            potion.Fluid = new GameObject("Fluid");
            potion.FlaskShattered = new GameObject("Shattered");
            potion.FlaskShattered.SetActive(false);
            potion.Shards = new[] { new GameObject("Shard") };
            scroll = ContainerScene.Box<Scroll>("Scroll", new Vector3(0, -1, 3), Vector3.one * 0.4f);
        });
        World.Gaze();

        // Clicking the glass moves it to Ignore Raycast and plays its sound. The shadow card's
        // linear curve from 1 to 0 gives an alpha of about 0.5 after 0.5 s. After 1.1 s in total
        // the glass is back on the default layer 0.
        World.ClickAt(glass.transform.position);
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), glass.gameObject.layer);
        Assert.True(glass.GetComponent<GvrAudioSource>().isPlaying);
        World.Wait(0.5f);
        Assert.Equal(0.5f, glass.kShadowCard.GetComponent<Renderer>().material.color.a, 1);
        World.Wait(0.6f);
        Assert.Equal(0, glass.gameObject.layer);
        // After a second click and a Disappear call, the animator must be in DisappearAnim 1.1 s
        // later. Once that clip ends, the glass is back on Ignore Raycast.
        World.ClickAt(glass.transform.position);
        glass.Disappear();
        World.Wait(1.1f);
        Assert.True(glass.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DisappearAnim"));
        World.Wait(1f);
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), glass.gameObject.layer);

        World.ClickAt(toy.transform.position);
        Assert.True(toy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OnClickAnim"));
        // While OnClickAnim is playing, the toy refuses another click and OnClick returns false.
        // Once the one-second clip has ended, it accepts again.
        Assert.False(toy.OnClick());
        World.Wait(1.1f);
        Assert.True(toy.OnClick());

        // Successive clicks follow the animations array in order. The first plays Hop with the hop
        // clip; the second, after Hop has ended, plays Spin with the spin clip.
        World.ClickAt(multi.transform.position);
        Assert.Equal("hop", multi.accompanyingSoundSource.clip.name);
        World.Wait(1.1f);
        World.ClickAt(multi.transform.position);
        Assert.Equal("spin", multi.accompanyingSoundSource.clip.name);
        Assert.True(multi.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SpinAnim"));

        World.Wait(0.2f);
        World.ClickAt(mandrakePot.transform.position);
        Assert.True(mandrake.video.isPlaying() && mandrake.mandrakeAudio.isPlaying);
        // The frame is recorded after the first click. After 0.5 s and a second click, the video
        // must be more than 20 frames past it.
        int frame = mandrake.video.GetFrameNumber();
        World.Wait(0.5f);
        World.ClickAt(mandrakePot.transform.position);
        Assert.True(mandrake.video.GetFrameNumber() > frame + 20);

        World.ClickAt(behaviour.transform.position);
        Assert.True(icon.particleOnSelected.isPlaying);
        Assert.Equal("hover", icon.GetComponent<Renderer>().material.GetTexture("_MainTex").name);
        // The behaviour click plays the shared icon's particles and sets its hover texture.
        // Further clicks are then refused until about 4 s have passed.
        Assert.False(behaviour.OnClick());
        World.Wait(4.1f);
        Assert.True(behaviour.OnClick());
        // Aiming at an empty spot above the boxes clears the icon's main texture back to null.
        ContainerScene.AimAt(new Vector3(0, 5, 3));
        Assert.Null(icon.GetComponent<Renderer>().material.GetTexture("_MainTex"));
        // updateClickBoxState(true) is called first, and iconSelect then accepts the click.
        iconSelect.updateClickBoxState(true);
        Assert.True(iconSelect.OnClick());

        // The shard is moved away from the origin first, so Reset can be seen returning it to
        // Vector3.zero.
        potion.Shards[0].transform.position = new Vector3(3, 3, 3);
        potion.Explode();
        Assert.True(potion.HasExploded && potion.FlaskShattered.activeSelf && !potion.Flask.activeSelf);
        potion.Reset();
        Assert.Equal(Vector3.zero, potion.Shards[0].transform.position);
        Assert.True(potion.Flask.activeSelf && !potion.FlaskShattered.activeSelf);

        // The first click does not start a scroll transition; the second does. After 1.1 s the
        // scroll is in position at the scene's scroll pivot.
        World.ClickAt(scroll.transform.position);
        Assert.False(scroll.IsTransitioning);
        World.ClickAt(scroll.transform.position);
        Assert.True(scroll.IsTransitioning);
        World.Wait(1.1f);
        Assert.True(scroll.InPosition);
        World.Near(scene.Pivots.ScrollPivot.transform.position, scroll.transform.position);
    }
}
