/*
 * Pulls the particles of a ParticleSystem toward a target after a short delay. Play(RectTransform)
 * switches the system to simulate in the target's space, starts it if stopped, and after waitTime
 * lets Update move each live particle every frame; IsPlayOver is true once that pull has begun and
 * the system has stopped.
 */
using System.Collections;
using UnityEngine;

public class ParMoveProxy : MonoBehaviour
{
    private ParticleSystem par;
    private ParticleSystem.Particle[] arrPar;
    private int arrCount;
    private RectTransform target;
    private bool isMove;
    private float curTime;

    private float waitTime = 0.5f;
    private float moveTime = 1.5f;

    private void Awake()
    {
        par = GetComponent<ParticleSystem>();
        arrPar = new ParticleSystem.Particle[par.main.maxParticles];
    }

    private void OnEnable()
    {
        isMove = false;
        curTime = 0f;
    }

    private void Update()
    {
        if (target && isMove && par && par.isPlaying)
        {
            arrCount = par.GetParticles(arrPar);
            // In the custom simulation space the origin is the target's own position.
            Vector3 targetPos = Vector3.zero;
            curTime += Time.deltaTime;
            for (int i = 0; i < arrCount; i++)
            {
                // The lerp factor grows with curTime and reaches 1 at moveTime: with 1.5 s, at
                // 0.75 s each particle moves half its remaining distance that frame, and from 1.5
                // s on it lands on the target.
                arrPar[i].position = Vector3.Lerp(arrPar[i].position, targetPos, curTime / moveTime);
            }
            par.SetParticles(arrPar, arrCount);
        }
    }

    private void Play()
    {
        if (par.isStopped)
        {
            par.Play(true);
        }
    }

    private void SetTarget(RectTransform targetRT)
    {
        target = targetRT;
        ParticleSystem.MainModule main = par.main;
        main.simulationSpace = ParticleSystemSimulationSpace.Custom;
        main.customSimulationSpace = targetRT;
    }

    public void Play(RectTransform targetRT)
    {
        SetTarget(targetRT);
        Play();
        StartCoroutine(CoDelay());
    }

    private IEnumerator CoDelay()
    {
        yield return new WaitForSeconds(waitTime);
        isMove = true;
    }

    public bool IsPlayOver()
    {
        return !par.isPlaying && isMove;
    }
}
