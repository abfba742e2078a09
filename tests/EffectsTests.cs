/*
 * Checks light, glow and material effect components by building them on bare objects, starting
 * each effect and sampling values at set times. Each test builds all its objects in one
 * World.Scene call, then runs one frame so start-up code takes effect before any check. The waits
 * land midway through and just past each fade, so a midway check can be compared against a linear
 * ramp. Alpha reads the alpha of a named colour on a renderer's material.
 */
using UnityEngine;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// The property defaults to _TintColor; the shadow-card checks pass _Color instead.
    /// </summary>
    private static float Alpha(Component c, string property = "_TintColor") =>
        c.GetComponent<Renderer>().material.GetColor(property).a;

    [Fact]
    public void J27_LightAndGlowEffects()
    {
        World.Start(level: "Empty");
        GlowEffect glow = null; GlowLight glowLight = null; SuitcaseGlow suitcaseGlow = null; GodRayFade rays = null;
        SuitcaseLightBounce bounce = null; Bedroom_Godray godray = null; PulseSign pulse = null; PulseSign still = null;
        AdditiveLight additive = null; Dimmer dimmer = null; GlowParticle sparkle = null; Suitcase suitcase = null;
        int lightsDown = 0;
        World.Scene(() =>
        {
            glow = World.With<GlowEffect>("Glow", typeof(MeshRenderer));
            glow.intensityRange = new Vector2(0.5f, 1f);
            glow.tint = Color.white;
            glow.m_fadeDuration = 0.5f;
            glowLight = World.With<GlowLight>("GlowLight", typeof(Light));
            glowLight.spotLight = new GameObject("Spot", typeof(Light));
            suitcaseGlow = World.With<SuitcaseGlow>("SuitcaseGlow");
            suitcaseGlow.GlowRenderers = new[] { new GameObject("GlowQuad").AddComponent<MeshRenderer>() };
            suitcaseGlow.kSuitcaseLidBone = new GameObject("Lid");
            suitcaseGlow.kSuitcaseLidBone.transform.rotation = Quaternion.Euler(60, 0, 0);
            rays = World.With<GodRayFade>("Rays", typeof(ParticleSystem));
            rays.particles = rays.GetComponent<ParticleSystem>();
            rays.GlowRenderers = new[] { rays.gameObject.AddComponent<MeshRenderer>(), new GameObject("Ray2").AddComponent<MeshRenderer>() };
            rays.GlowRenderers[0].material.SetColor("_TintColor", new Color(0.9f, 0.6f, 0.3f));
            rays.GlowRenderers[1].material.SetColor("_TintColor", new Color(0.5f, 0.5f, 1f));
            bounce = World.With<SuitcaseLightBounce>("Bounce");
            bounce.lidBone = suitcaseGlow.kSuitcaseLidBone;
            godray = World.With<Bedroom_Godray>("Godray", typeof(MeshRenderer));
            godray.kPanRate = new Vector2(0, 1);
            pulse = World.With<PulseSign>("Sign", typeof(MeshRenderer));
            still = World.With<PulseSign>("DarkSign", typeof(MeshRenderer));
            still.pulse = false;
            additive = World.With<AdditiveLight>("Additive");
            additive.transform.position = new Vector3(0, 2, 0);
            additive.kRenderMesh = new GameObject("LightMesh").AddComponent<MeshRenderer>();
            additive.kRenderQuad = new GameObject("LightQuad").transform;
            dimmer = World.With<Dimmer>("Dimmer");
            dimmer.Lights = new[] { new GameObject("Lamp").AddComponent<Light>() };
            dimmer.Lights[0].intensity = 2f;
            dimmer.Probes = new[] { new GameObject("Probe").AddComponent<ReflectionProbe>() };
            dimmer.OnLightsDown.AddListener(() => lightsDown++);
            suitcase = World.With<Suitcase>("Suitcase");
            sparkle = World.With<GlowParticle>("Sparkle", typeof(ParticleSystem));
            sparkle.suitCase = suitcase.gameObject;
        });
        Host.Frame(World.Frame);

        // The glow starts black until enable is called; after enable its alpha lands in
        // intensityRange, 0.5 to 1.
        Assert.Equal(Color.black, glow.GetComponent<Renderer>().material.GetColor("_TintColor"));
        glow.enable();
        Host.Frame(World.Frame);
        float lit = Alpha(glow);
        Assert.InRange(lit, 0.5f, 1f);
        // The fade lasts m_fadeDuration, 0.5 s. At 0.25 s the alpha is half the lit value, and
        // after 0.6 s in total it is zero.
        glow.fadeOut();
        World.Wait(0.25f);
        Assert.Equal(lit / 2, Alpha(glow), 2);
        World.Wait(0.35f);
        Assert.Equal(0f, Alpha(glow), 3);

        // The spot light is near 0.5 after 0.5 s. By 1.1 s the main light is at least 2 and the
        // spot is nearly off.
        glowLight.startGlowLight();
        World.Wait(0.5f);
        Assert.Equal(0.5f, glowLight.spotLight.GetComponent<Light>().intensity, 1);
        World.Wait(0.6f);
        Assert.True(glowLight.GetComponent<Light>().intensity >= 2f);
        Assert.True(glowLight.spotLight.GetComponent<Light>().intensity < 0.1f);

        Renderer quad = suitcaseGlow.GlowRenderers[0];
        // The lid bone was rotated 60° in setup. After fading in, the quad alpha is 0.65, and the
        // glow and the bounce object reach the same y scale, 1.7.
        suitcaseGlow.FadeIn();
        World.Wait(1.1f);
        Assert.Equal(0.65f, quad.material.color.a, 3);
        Assert.Equal(-0.3f + 2f, suitcaseGlow.transform.localScale.y, 3);
        Assert.Equal(-0.3f + 2f, bounce.transform.localScale.y, 3);
        // After 1 s of fading out, the quad alpha is between 0.25 and 0.4, the rays are at 0.25
        // and their particles have stopped. By 2.1 s both alphas are zero.
        suitcaseGlow.FadeOut();
        rays.FadeOut();
        World.Wait(1f);
        Assert.InRange(quad.material.color.a, 0.25f, 0.4f);
        Assert.Equal(0.25f, Alpha(rays), 2);
        Assert.False(rays.particles.isPlaying);
        World.Wait(1.1f);
        Assert.Equal(0f, quad.material.color.a, 3);
        Assert.Equal(0f, Alpha(rays), 3);
        // Fading in keeps each renderer's own RGB and only raises alpha. The colours are compared
        // as strings, at their printed precision.
        rays.FadeIn();
        World.Wait(0.5f);
        Assert.Equal(new Color(0.9f, 0.6f, 0.3f, 0.25f).ToString(), rays.GlowRenderers[0].material.GetColor("_TintColor").ToString());
        Assert.Equal(new Color(0.5f, 0.5f, 1f, 0.25f).ToString(), rays.GlowRenderers[1].material.GetColor("_TintColor").ToString());

        // A pan rate of (0, 1) makes the godray's texture y offset equal sin(time). The pulsing
        // sign's red is |sin(time)|, while the sign with pulse off stays black.
        Assert.Equal(Mathf.Sin(Time.time), godray.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(Mathf.Abs(Mathf.Sin(Time.time)), pulse.GetComponent<Renderer>().material.GetColor("_TintColor").r, 3);
        Assert.Equal(Color.black, still.GetComponent<Renderer>().material.GetColor("_TintColor"));
        // The additive light passes its position, (0, 2, 0), to the mesh's _Position vector, and
        // its quad is placed near y 10000.
        Assert.Equal((Vector4)new Vector3(0, 2, 0), additive.kRenderMesh.material.GetVector("_Position"));
        World.Near(new Vector3(0, 10000, 0), additive.kRenderQuad.position, 0.1f);

        // The lamp drops from 2 to about 1 at 0.5 s and to 0 by 1.1 s. The ambient sky colour is
        // cleared and OnLightsDown fires exactly once.
        dimmer.DimLights();
        World.Wait(0.5f);
        Assert.Equal(1f, dimmer.Lights[0].intensity, 1);
        World.Wait(0.6f);
        Assert.Equal(0f, dimmer.Lights[0].intensity);
        Assert.Equal(Color.clear, RenderSettings.ambientSkyColor);
        Assert.Equal(1, lightsDown);

        // The sparkle stays stopped until the suitcase enters Opening; one frame later it is
        // playing.
        Assert.False(sparkle.GetComponent<ParticleSystem>().isPlaying);
        suitcase.State = Suitcase.SuitcaseState.Opening;
        Host.Frame(World.Frame);
        Assert.True(sparkle.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void J28_MaterialFadesAndAnimations()
    {
        ContainerScene scene = World.Start(level: "Empty");
        ColorLerper lerper = null; AnimateTransparency fade = null; MipMapDepthOfField focus = null; VanishingEffect vanish = null;
        ShadowCardCurve card = null; ShadowCardFade cardFade = null; ApplyMaterialToAll apply = null; HoverPerlin hover = null;
        // The material has no shader and only _EmissionColor set, so the lerp has one real
        // property to change. _Missing is listed so the test can confirm an absent property is
        // skipped and not created.
        ScrollAnimator scroll = null; WarningMessage warning = null; Material lerped = new Material((Shader)null);
        lerped.SetColor("_EmissionColor", Color.black);
        World.Scene(() =>
        {
            lerper = World.With<ColorLerper>("Lerper");
            lerper.TargetMaterials = new[] { lerped };
            lerper.TargetProperties = new[] { "_EmissionColor", "_Missing" };
            lerper.Duration = 1f;
            fade = World.With<AnimateTransparency>("Fade", typeof(MeshRenderer));
            fade.GetComponent<Renderer>().sharedMaterial.color = new Color(1, 1, 1, 0.8f);
            focus = World.With<MipMapDepthOfField>("Focus");
            focus.AnimationDuration = 1f;
            vanish = World.With<VanishingEffect>("Vanish");
            vanish.kVanishingParticle = new GameObject("VanishParticle").AddComponent<ParticleSystem>();
            vanish.kVanishingSmoke = new GameObject("VanishSmoke").AddComponent<ParticleSystem>();
            card = World.With<ShadowCardCurve>("Card", typeof(MeshRenderer));
            card.kAlphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
            cardFade = World.With<ShadowCardFade>("CardFade", typeof(MeshRenderer));
            apply = World.With<ApplyMaterialToAll>("Apply", typeof(MeshRenderer));
            apply.renderers = new Renderer[] { new GameObject("Other").AddComponent<MeshRenderer>() };
            hover = World.With<HoverPerlin>("Hover");
            hover.transform.position = new Vector3(0, 1, 0);
            hover.RampUp = true;
            scroll = World.With<ScrollAnimator>("Scroll");
            ContainerScene.Animated(scroll.gameObject, ("Closed", 1f, true), ("Open", 1f, true))
                .AddTransition("Closed", "Open", trigger: "OpenTrigger").AddTransition("Open", "Closed", trigger: "CloseTrigger");
            warning = World.With<WarningMessage>("Warning");
            warning.GetComponent<MeshRenderer>().enabled = false;
        });
        Host.Frame(World.Frame);

        scene.Blackout.gameObject.SetActive(true);
        scene.Blackout.FadeOut();
        World.Wait(0.5f);
        Assert.Equal(0.5f, scene.Blackout.GetComponent<Renderer>().material.color.a, 1);
        World.Wait(0.6f);
        Assert.Equal(BlackoutShaderController.FadeState.Idle, scene.Blackout.State);
        scene.Blackout.FadeIn();
        World.Wait(1.1f);
        Assert.False(scene.Blackout.gameObject.activeSelf);

        // With Duration 1 s, red reaches about 0.5 at 0.5 s. Reset puts the colour back to black
        // after one frame.
        lerper.LerpToColor(Color.black, Color.white);
        World.Wait(0.5f);
        Assert.Equal(0.5f, lerped.GetColor("_EmissionColor").r, 1);
        Assert.False(lerped.HasProperty("_Missing"));
        lerper.Reset();
        Host.Frame(World.Frame);
        Assert.Equal(Color.black, lerped.GetColor("_EmissionColor"));
        // After the lerp has reached white, LerpToColor(black) starts from the current white, so
        // after one frame red is still above 0.9.
        lerper.LerpToColor(Color.white);
        World.Wait(1.1f);
        lerper.LerpToColor(Color.black);
        Host.Frame(World.Frame);
        Assert.True(lerped.GetColor("_EmissionColor").r > 0.9f);

        // toAlpha picks up the material's starting alpha of 0.8. RampDown reaches 0 by 0.75 s.
        // RampUp gives 0.4 at 0.35 s and 0.8 by 0.75 s, a linear rise of 0.8 over about 0.7 s.
        Assert.Equal(0.8f, fade.toAlpha, 3);
        fade.RampDown();
        World.Wait(0.75f);
        Assert.Equal(0f, fade.color.a, 3);
        fade.RampUp();
        World.Wait(0.35f);
        Assert.Equal(0.4f, fade.color.a, 1);
        World.Wait(0.4f);
        Assert.Equal(0.8f, fade.color.a, 3);

        // Forward runs LOD from 0 to 5 over 1 s, so the global _LODLevel is 2.5 halfway. It then
        // stops at 5, and Backwards returns LOD to 0.
        focus.Animate(BasicAnimationState.Forward);
        World.Wait(0.5f);
        Assert.Equal(2.5f, Shader.GetGlobalFloat("_LODLevel"), 1);
        World.Wait(0.6f);
        Assert.Equal(BasicAnimationState.Stopped, focus.state);
        Assert.Equal(5f, focus.LOD);
        focus.Animate(BasicAnimationState.Backwards);
        World.Wait(1.1f);
        Assert.Equal(0f, focus.LOD);

        // Setting kVanish starts the smoke on the next frame. Within 0.5 s the flag has cleared
        // and the vanishing particles have stopped.
        vanish.kVanish = true;
        Host.Frame(World.Frame);
        Assert.True(vanish.kVanishingSmoke.isPlaying);
        World.Wait(0.5f);
        Assert.False(vanish.kVanish || vanish.kVanishingParticle.isPlaying);

        // Animate(2f) stretches the curve from 1 to 0 over 2 s: alpha 0.5 at 1 s and 0 by 2.1 s.
        // Setting Fade writes the alpha immediately, with no wait.
        card.Animate(2f);
        World.Wait(1f);
        Assert.Equal(0.5f, Alpha(card, "_Color"), 1);
        World.Wait(1.1f);
        Assert.Equal(0f, Alpha(card, "_Color"), 3);
        cardFade.Fade = 0.3f;
        Assert.Equal(0.3f, Alpha(cardFade, "_Color"), 3);

        // The other renderer must end up sharing the very material object of the source renderer.
        Assert.Same(apply.GetComponent<Renderer>().material, apply.renderers[0].sharedMaterial);
        // The hover object moves, but stays within 0.021 of its starting point.
        World.Near(new Vector3(0, 1, 0), hover.transform.position, 0.021f);
        Assert.NotEqual(new Vector3(0, 1, 0), hover.transform.position);

        // Open and Close fire the animator triggers; each result is checked one frame later.
        scroll.Open();
        Host.Frame(World.Frame);
        Assert.True(scroll.IsOpen && scroll.Anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        scroll.Close();
        Host.Frame(World.Frame);
        Assert.True(scroll.Anim.GetCurrentAnimatorStateInfo(0).IsName("Closed"));

        // The sign is still hidden at 0.2 s and shown by 0.3 s. After another second,
        // kCurrentValue is 1, and Hide hides the sign again within 0.3 s.
        MeshRenderer sign = warning.GetComponent<MeshRenderer>();
        warning.Show();
        World.Wait(0.2f);
        Assert.False(sign.enabled);
        World.Wait(0.1f);
        Assert.True(sign.enabled);
        World.Wait(1f);
        Assert.Equal(1f, warning.kCurrentValue);
        warning.Hide();
        World.Wait(0.3f);
        Assert.False(sign.enabled);
    }
}
