/*
 * Spawns waves of enemies on a fixed interval while running. Start sets the spawn point and the
 * life ranges for each enemy kind, then initialize resets the counters; initialize runs again on
 * each replay. Every interval, Update derives a wave HP from the starting shot damage per rate and
 * the time survived, lets the props manager act, and asks LevelMaker to lay out the wave. The
 * wave's entries are then taken from the pool and set up. pause stops spawning until the next
 * initialize.
 */
using System.Collections;
using System.Collections.Generic;
using Omen;
using UnityEngine;

public class EnemyManager : MonoBehaviour {
    

    private enum EnemyManagerState
    {
        Run,
        Pause,
    }

    public GameObject Parent;

    //生成怪物参数控制
    public float genEnemyIntervalTime = 2f;

    private float _createEnemyTime;

    private float _genEnemyX = -3.0f;
    private float _genEnemyY;
    
    //怪物生命值参数控制
    private float _curDps;
    private float _curEnemyHp;
    private float _levelRunTime;

    //生成关卡
    private LevelMaker _levelMaker;

    //生成boss参数
    private float _bossGenLevel;
    public int BossGenLevel = 18;

    //难度控制
    public float LevelUpRate = 0.03f;
    private LevelMaker.EnemyDifficult _enemyDifficult;

    //特殊道具
    private PropsManger _propsManager;

    private EnemyManagerState _enemyManagerState;



    void Awake()
    {
        if (_levelMaker == null)
        {
            _levelMaker = new LevelMaker();
            _levelMaker.Init();
        }
        if (_propsManager == null)
        {
            _propsManager = new PropsManger();
        }
    }
    public void initialize()
    {
        // Damage divided by rate is the base that each wave's HP scales from.
        _curDps = GlobalData.SharedInstance().getOriginShotDamage() / GlobalData.SharedInstance().getOriginShotRate();

        if(_levelMaker != null)
        {
            _levelMaker.initialize();
        }

        if(_propsManager != null)
        {
            _propsManager.initialize();
        }
        _curEnemyHp = 0;
        _levelRunTime = 0;
        _bossGenLevel = 0;
        // Clearing this turns bosses off again until the wave counter reaches BossGenLevel.
        _enemyDifficult._genBossLevel = 0;
        _enemyManagerState = EnemyManagerState.Run;
    }

    public void pause()
    {
        _enemyManagerState = EnemyManagerState.Pause;
    }
    // Use this for initialization
    void Start () {
        // Starting at a full interval makes the first running Update spawn a wave at once.
        _createEnemyTime = genEnemyIntervalTime;
        Camera camera = Camera.main;
        // Two units past the camera's orthographic half-height; the value is later used as a local
        // y under Parent.
        _genEnemyY = camera.orthographicSize + 2.0f;
        _enemyDifficult = new LevelMaker.EnemyDifficult();

        float shopRateFactor = 0.998f;
        // This is 0.998 raised to (damage level − 1) × (rate level − 1). Both at level 11 give
        // 0.998^100 ≈ 0.82, which shrinks the normal and low-life ranges while boss life stays
        // unscaled.
        float rateFactor = Mathf.Pow(shopRateFactor, (GlobalData.SharedInstance()._shotDamageLevel - 1) * (GlobalData.SharedInstance()._shotRateLevel - 1));

        _enemyDifficult._lowLifeEnemy._lifeBegin = 0.8f * rateFactor;
        _enemyDifficult._lowLifeEnemy._lifeEnd = 1.05f * rateFactor;

        _enemyDifficult._normalEnemyLife._lifeBegin = 1f * rateFactor;
        _enemyDifficult._normalEnemyLife._lifeEnd = 1.86f * rateFactor;

        _enemyDifficult._bossLife._lifeBegin = 1.5f;
        _enemyDifficult._bossLife._lifeEnd = 3f;

        // initialize writes _genBossLevel into _enemyDifficult, so it must follow the creation
        // above.
        initialize();
    }
    void OnDestroy()
    {
    }

    public void replay()
    {
        initialize();
        _propsManager.initialize();
        PoolManager.SharedInstance.RecycleAll("EnemyA");
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_enemyManagerState == EnemyManagerState.Pause)
        {
            return;
        }
        //生成怪物
        _createEnemyTime += Timer.deltaTime;
        _levelRunTime += Timer.deltaTime;
        if (_createEnemyTime >= genEnemyIntervalTime)
        {
            // Subtracting instead of zeroing keeps the overshoot, so waves stay on the interval
            // over time.
            _createEnemyTime -= genEnemyIntervalTime;
            // Example: a base of 10 gives 10 × 3.22 × 0.4 = 12.88 at the start and 32.2 after 75
            // seconds, when the factor reaches 1.0.
            _curEnemyHp = _curDps * 3.22f*(0.4f + 0.008f * _levelRunTime);

            _bossGenLevel++;
            // The counter keeps rising, so from the BossGenLevel-th wave on, every wave has a
            // boss.
            if (_bossGenLevel >= BossGenLevel)
            {
                _enemyDifficult._genBossLevel = 1;
            }

            _propsManager.Update(Parent.transform,_genEnemyX, _genEnemyY);
            StartCoroutine(IEnumGenEnemy());
            return;
        }
        
    }
    private IEnumerator IEnumGenEnemy()
    {
        // StartCoroutine runs this body up to the yield immediately, so the wave is built in the
        // same frame; the HP is truncated to int.
        _levelMaker.generateEnemyInfo((int)_curEnemyHp, ref _enemyDifficult, _genEnemyX, _genEnemyY);
        int count = _levelMaker.getCurrentEnemyCount();
        LevelMaker.EnemyCreateInfo[] enemyInfo = _levelMaker.getEnemyInfo();
        for (int i = 0; i < count; i++)
        {
            // An empty pool gives null, and that slot is skipped.
            GameObject _enemy = PoolManager.SharedInstance.GetObject(enemyInfo[i].name);
            if (_enemy != null)
            {
                _enemy.SetActive(true);
                _enemy.transform.parent = Parent.transform;
                _enemy.transform.position = enemyInfo[i].pos;
                // Assigned last, so the layout position ends up relative to Parent.
                _enemy.transform.localPosition = enemyInfo[i].pos;
                _enemy.transform.localScale = new Vector3(1, 1, 1);
                Enemy e = _enemy.GetComponent<Enemy>();
                if(e!= null)
                {
                    e.init(enemyInfo[i].life, enemyInfo[i].color);
                }
            }
        }
        yield return 0;
    }

}
