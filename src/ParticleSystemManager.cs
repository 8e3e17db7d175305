/*
 * Plays short one-shot particle effects where packets end. Bronze, silver and gold currency get a
 * coin effect, and other packets get a randomly chosen effect when they were destroyed. Each
 * effect is instantiated from a prefab, shrunk, played by a coroutine and destroyed once it stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ParticleSystemManager: MonoBehaviour
{
    public static ParticleSystemManager instance;
    [SerializeField]
    public List <GameObject> particlesOnPacketDestroyed;
    public GameObject bronzeCoinParticles;
    public GameObject silverCoinParticles;
    public GameObject goldCoinParticles;

    // Start is called before the first frame update
    void Start()
    {
        // The first manager to start becomes the shared instance; later ones leave it unchanged.
        if (instance == null)
            instance = this;
    }

    public void PlayParticleSystem(PacketType type, Vector3 position, bool wasDestroyed) {
        // An empty destruction list ends the call before any effect plays, coin effects included.
        if (particlesOnPacketDestroyed.Count == 0) {
            Debug.LogWarning("No particle systems loaded.");
            return;
        }
        // Integer Random.Range excludes the upper bound, so i is always a valid index into the
        // list.
        int i = Random.Range (0, particlesOnPacketDestroyed.Count);
        switch (type) {
        case PacketType.CURRENCY_BRONZE:
            StartCoroutine(PlayParticleSystem(bronzeCoinParticles, position));
            break;
        case PacketType.CURRENCY_SILVER:
            StartCoroutine(PlayParticleSystem(silverCoinParticles, position));
            break;
        case PacketType.CURRENCY_GOLD:
            StartCoroutine(PlayParticleSystem(goldCoinParticles, position));
            break;
        // Diamond coins and every other type land here and show nothing unless the packet was
        // destroyed.
        default:
            if (wasDestroyed) {
                StartCoroutine(PlayParticleSystem(particlesOnPacketDestroyed[i], position));
            }
            break;
        }
    }

    /// <summary>
    /// Expects the prefab root to carry a ParticleSystem. Its children are stopped and played with
    /// it, since each of those calls passes true.
    /// </summary>
    private IEnumerator PlayParticleSystem(GameObject particlePrefab, Vector3 position) {
        GameObject psObj = Instantiate(particlePrefab);
        ParticleSystem ps = psObj.GetComponent<ParticleSystem> ();   
        ps.Stop (true);
        ps.playOnAwake = false;
        ps.loop = false;
        psObj.transform.position = position;

        psObj.transform.localScale = new Vector3(0.25f, 0.25f, 1);
        // The root's start size is reduced here; GetComponentsInChildren includes the root
        // itself, so the loop skips it and every system ends at 1/2.5 of its size.
        ps.startSize = ps.startSize / 2.5f;
        ParticleSystem[] particles = psObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem cp in particles)
        {
           if (cp != ps)
               cp.startSize /= 2.5f;
        }

        // Wait until the particle system is done playing before cleaning it up.
        ps.Play(true);
        // Looping was turned off above, so the system ends on its own. This loop checks about once
        // per frame until the system stops, after which the instance is cleared and destroyed.
        while (ps.isPlaying) {
            yield return new WaitForSeconds(0);
        }
        ps.Stop (true);
       ps.Clear();
        Destroy(psObj);
        yield return null;

        
    }
}
