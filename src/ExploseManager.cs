/*
 * Plays pooled particle effects where enemies die or are hit. Two notifications carry a position
 * in their Hashtable under "pos". Each handler stores it and starts a coroutine that takes an
 * explosion or flower object from the pool, places it under Parent and adds its ParticleSystem to
 * a tracking list. A repeating poll returns finished systems to their pool and drops them from the
 * list. replay and OnDestroy clear every tracked system and recycle both pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Omen;

public class ExploseManager : MonoBehaviour {

    public GameObject Parent;

    private List<ParticleSystem> _particlesList;

    private Vector3 _firePosition;
	// Use this for initialization
	void Awake ()
    {
        if(_particlesList == null)
        {
            _particlesList = new List<ParticleSystem>();
        }
	}
    void Start()
    {
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnEnemyExplose", OnEnemyExplose);
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnEnemyHittedFlower", OnEnemyHittedFlower);
        // Polls every 0.015 seconds rather than every frame, starting at once.
        InvokeRepeating("OnCollectParticle", 0.0f, 0.015f);
    }

    public void replay()
    {
        Dispose();
        PoolManager.SharedInstance.RecycleAll("EnemyExplose");
        PoolManager.SharedInstance.RecycleAll("EnemyFlower");
    }

    void OnEnable()
    {
        if(_particlesList != null)
        {
            // Only forgets the tracked systems; the objects are not returned to their pools here.
            _particlesList.Clear();
        }
    }
    void OnDestroy()
    {
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnEnemyExplose", OnEnemyExplose);
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnEnemyHittedFlower", OnEnemyHittedFlower);

        Dispose();
        PoolManager.SharedInstance.RecycleAll("EnemyExplose");
        PoolManager.SharedInstance.RecycleAll("EnemyFlower");
        CancelInvoke("OnCollectParticle");
    }
    private void Dispose()
    {
        if (_particlesList != null)
        {
            int count = _particlesList.Count;
            for (int i = count - 1; i >= 0; --i)
            {
                ParticleSystem particle = _particlesList[i];
                // Each tracked system loses its live particles before the list is emptied.
                particle.Clear();
            }
            _particlesList.Clear();
        }
    }
    private void OnCollectParticle()
    {
        if (_particlesList == null)
            return;

        int count = _particlesList.Count;
        if (count < 1)
            return;

        // Walking backwards lets Remove drop entries without skipping the one that slides into the
        // freed index.
        for (int i = count - 1; i >= 0; --i)
        {
            ParticleSystem particle = _particlesList[i];

            if (!particle.IsAlive())
            {
                // The pool is chosen by object name: names containing "Explose" go back to
                // EnemyExplose, and all others go to EnemyFlower.
                if (particle.name.Contains("Explose"))
                {
                    PoolManager.SharedInstance.Recycle("EnemyExplose", particle.gameObject);
                }
                else
                {
                    PoolManager.SharedInstance.Recycle("EnemyFlower", particle.gameObject);
                }
                _particlesList.Remove(particle);
            }
        }
    }

    private void OnEnemyExplose(Notification data)
    {
        if (data == null)
            return;
        Hashtable h = data.data;
        // The shared field is read at once, because StartCoroutine runs IEnumExplose up to its
        // yield before returning.
        _firePosition = (Vector3)h["pos"];
        StartCoroutine(IEnumExplose());
    }

    private void OnEnemyHittedFlower(Notification data)
    {
        if (data == null)
            return;
        Hashtable h = data.data;
        _firePosition = (Vector3)h["pos"];
        StartCoroutine(IEnumFlower());

    }
    public void Fire(Vector3 position)
    {
        GameObject go = PoolManager.SharedInstance.GetObject("EnemyExplose");

        if (!go)
        {
            Debug.Log("Can't create enemy explose!");
            return;
        }
        go.SetActive(true);
        ParticleSystem particle = go.GetComponent<ParticleSystem>();
        // The prefab's own z is kept; only x and y follow the hit.
        position.z = go.transform.position.z;
        // Integer Random.Range excludes 6, so the hue is 20°, 40°, 60°, 80° or 100° out of 360; a
        // roll of 3 gives 60/360 ≈ 0.167.
        float h = Random.Range(1, 6) * 20 / 360.0f;
        ParticleSystem.MainModule m = particle.main;
        Color _col = Color.HSVToRGB(h, 1, 1);
        m.startColor = _col;
        go.transform.position = position;
        go.transform.parent = this.Parent.transform;
        _particlesList.Add(particle);
    }
    IEnumerator IEnumExplose()
    {
        Fire(_firePosition);
        yield return 0;
    }
    private void Flower(Vector3 position)
    {
        GameObject go = PoolManager.SharedInstance.GetObject("EnemyFlower");

        if (!go)
        {
            Debug.Log("Can't create enemy flower!");
            return;
        }
        go.SetActive(true);
        ParticleSystem particle = go.GetComponent<ParticleSystem>();
        // Flowers always sit at z −1, whatever z the notification carried.
        position.z = -1f;
        go.transform.position = position;
        go.transform.parent = this.Parent.transform;
        _particlesList.Add(particle);
    }
    IEnumerator IEnumFlower()
    {
        Flower(_firePosition);
        yield return 0;
    }
}
