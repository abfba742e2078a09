/*
 * Plays a timed two-stage particle show for one beast. Begin sets kBeast and starts stage 1, which
 * points both particle systems at that beast's emitter mesh. Stage 1 also hands its splines and
 * end segments to the curve emitters, enables the first wind zone and starts emission. Update uses
 * one Timer: after kStage1Time it enters stage 2, and after kStage2Time Finish switches off the
 * stage 1 wind and raises OnFinish.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class PuzzleParticles : MonoBehaviour
{
    /// <summary>
    /// Update polls the timer only in Stage1 and Stage2; Idle and Exit do nothing.
    /// </summary>
    public PuzzleParticleState kState;
    public EBeastPuzzle kBeast;
    public ParticleSystem kParticlesA;
    public ParticleSystem kParticlesB;
    public WindZone kWindStage1;
    public WindZone kWindStage2;
    public Mesh kMeshGraphornEmitter;
    public Mesh kMeshErumpentEmitter;
    public Mesh kMeshThunderbirdEmitter;

// animalparticles in script
    public List<EmitParticleOnCurve> kEmitParticleOnCurve;

    // graphorn spline
    public List<Spline> kSplineGraphorn;
    // erumpent spline
    public List<Spline> kSplineErumpent;
    // thunderbird spline
    public List<Spline> kSplineThunderbird;


    /// <summary>
    /// Parallel to the spline lists: entry i is the end segment for spline i. Each segment list and
    /// kEmitParticleOnCurve must be at least as long as the matching spline list.
    /// </summary>
    public List<int> kGraphornSplineSegment;
    public List<int> kErumpentSplineSegment;
    public List<int> kThunderbirdSplineSegment;

    public float kStage1Time = 3.0F;
    public float kStage2Time = 3.0F;

    public UnityEvent OnFinish = new UnityEvent();

    private Timer timer;

    private GameObject doorIndicateEffct;

    private void Awake()
    {
        // Sized for stage 1 at Awake, so later stage lengths apply only from the next Reset.
        timer = new Timer(kStage1Time);
    }

    public void Begin(EBeastPuzzle type)
    {
        kBeast = type;
        PlayStage1();
    }

    public void PlayStage1()
    {
        kState = PuzzleParticleState.Stage1;

        // Particle modules are structs that write through to their system, so setting mesh on
        // these copies changes both systems.
        var shape1 = kParticlesA.shape;
        var shape2 = kParticlesB.shape;
        // Counts the curve emitters given a spline so that only those emit; a beast with no case
        // leaves it at 0.
        int count = 0;
        switch (kBeast)
        {
            case EBeastPuzzle.Graphorn:
                shape1.mesh = kMeshGraphornEmitter;
                shape2.mesh = kMeshGraphornEmitter;
                for (int i = 0; i< kSplineGraphorn.Count; i++)
                {
                    kEmitParticleOnCurve[i].spline = kSplineGraphorn[i];
                    kEmitParticleOnCurve[i].endSegment = kGraphornSplineSegment[i];
                    count++;
                }
                break;
            case EBeastPuzzle.Erumpent:
                shape1.mesh = kMeshErumpentEmitter;
                shape2.mesh = kMeshErumpentEmitter;
                for (int i = 0; i < kSplineErumpent.Count; i++)
                {
                    kEmitParticleOnCurve[i].spline = kSplineErumpent[i];
                    kEmitParticleOnCurve[i].endSegment = kErumpentSplineSegment[i];
                    count++;
                }
                break;
            case EBeastPuzzle.Thunderbird:
                shape1.mesh = kMeshThunderbirdEmitter;
                shape2.mesh = kMeshThunderbirdEmitter;
                for (int i = 0; i < kSplineThunderbird.Count; i++)
                {
                    kEmitParticleOnCurve[i].spline = kSplineThunderbird[i];
                    kEmitParticleOnCurve[i].endSegment = kThunderbirdSplineSegment[i];
                    count++;
                }
                break;
        }

        kWindStage1.gameObject.SetActive(true);

        // Play(true) also starts child particle systems.
        kParticlesA.Play(true);
        kParticlesB.Play(true);

        for (int i = 0; i < count; i++)
        {
            kEmitParticleOnCurve[i].emit();
        }
    }

    public void PlayStage2()
    {
        kState = PuzzleParticleState.Stage2;
        kWindStage2.gameObject.SetActive(true);
    }

    public void Finish()
    {
        kState = PuzzleParticleState.Exit;
        // Only the stage 1 wind zone is turned off here.
        kWindStage1.gameObject.SetActive(false);
        OnFinish.Invoke();
    }

    private void Update()
    {
        switch (kState)
        {
            case PuzzleParticleState.Stage1:
                if (timer.UpdateAndCheckIfElapsed())
                {
                    // The same timer is reused, now measuring stage 2.
                    timer.Reset(kStage2Time);
                    PlayStage2();

                }
                break;
            case PuzzleParticleState.Stage2:
                if (timer.UpdateAndCheckIfElapsed())
                {
                    // Reset to the stage 1 length so a later Begin gets a full first stage.
                    timer.Reset(kStage1Time);
                    Finish();
                }
                break;
        }
    }

    public enum PuzzleParticleState
    {
        Idle,
        Stage1,
        Stage2,
        Exit
    }
}
