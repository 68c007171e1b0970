/*
 * Makes sure a PoolManager object exists, loading its prefab from Resources when the scene has
 * none.
 */
using UnityEngine;

public class InitGame : MonoBehaviour {

    private void Awake()
    {
        {
            GameObject _Pool = GameObject.Find("PoolManager");
            if( _Pool == null)
            {
                _Pool =Object.Instantiate(Resources.Load<GameObject>("Prefabs/PoolManager"));
                // Renamed because Instantiate adds "(Clone)"; kept across scene loads so the Find
                // above succeeds later.
                _Pool.name = "PoolManager";
                DontDestroyOnLoad(_Pool);
            }
        }

    }
    



    void Update () {
		
	}
}
