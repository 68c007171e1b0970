/*
 * Lays out one wave of enemies as a row of five cells in a reusable array of twenty entries. Init
 * allocates the array once and must run before generateEnemyInfo. Each generation resets the count
 * and refills entries from the start, so callers read only the first getCurrentEnemyCount entries
 * of getEnemyInfo. Each cell's HP is the wave HP times a random factor from its kind's range.
 */
using UnityEngine;

public class LevelMaker
{
    public class EnemyLife
    {
        public float _lifeBegin;
        public float _lifeEnd;
    }

    public class EnemyDifficult
    {
        public float _genBossLevel;

        public EnemyLife _bossLife = new EnemyLife();
        public EnemyLife _normalEnemyLife = new EnemyLife();
        public EnemyLife _lowLifeEnemy = new EnemyLife();
    }
    

    //enemy创建对象属性
    public class EnemyCreateInfo
    {
        public string name;
        public int life;
        public Color color;
        public int type;
        public Vector3 pos;
    }


    private const int EnemyCellMax = 5;
    /// <summary>
    /// Twenty slots exceed the largest wave: a boss column of at most four cells plus four single
    /// cells.
    /// </summary>
    private const int EnemyInfoMax = 20;

    //生成方法
    public void generateEnemyInfo(int hp, ref EnemyDifficult enemyDifficult, float originX, float originY)
    {
        int i = 0;
        int  bossPos = -1;

        int GenLowLifeMax = EnemyCellMax;
        float cellDis = 1.5f;
        float cellDisLine = 1.5f;

        _curEnemyCount = 0;

        // With a boss, the boss and low-life cells are picked from the first four; without one,
        // bossPos stays −1 and matches no cell.
        if (enemyDifficult._genBossLevel > 0 && GenLowLifeMax > 1)
        {
            GenLowLifeMax--;
            bossPos = Random.Range(0, GenLowLifeMax);
        }

        int _lowLifePos = Random.Range(0, GenLowLifeMax);
        // Rerolled so the low-life enemy never shares the boss cell.
        while (_lowLifePos == bossPos)
        {
            _lowLifePos = Random.Range(0, GenLowLifeMax);
        }
        

        while (i < EnemyCellMax)
        {
            if (i == bossPos)
            {
                Color _col = Color.red;
                // Boss HP is also multiplied by _genBossLevel, which EnemyManager sets to 1 once
                // bosses start.
                int _hp = (int)(hp * Random.Range(enemyDifficult._bossLife._lifeBegin, enemyDifficult._bossLife._lifeEnd) * enemyDifficult._genBossLevel);  

                // Integer Random.Range excludes its maximum, so w is 1 and the boss takes one
                // column.
                int w = Random.Range(1,2);
                int h = Random.Range(2, (int)(2 * enemyDifficult._genBossLevel));
                // The boss column stacks at most four cells upward, spaced cellDisLine apart.
                if (h >= 4)
                {
                    h = 4;
                }

                for (int j = 0; j < h; j++)
                {
                    for (int k = 0; k < w; k++)
                    { 
                        fillEnemyInfo(_curEnemyCount, _hp, _col, "EnemyA", originX + cellDis * (k + i), originY + cellDisLine * j, 0);
                        _curEnemyCount++;
                    }
                }

                i += w;
                continue;
            }
            else if (i == _lowLifePos)
            {
                int _hp = (int)(hp * Random.Range(enemyDifficult._lowLifeEnemy._lifeBegin, enemyDifficult._lowLifeEnemy._lifeEnd));
                Color _col = Color.green;

                // Example: with originX −3 and a cell spacing of 1.5, cell 2 sits at x 0.
                fillEnemyInfo(_curEnemyCount, _hp, _col, "EnemyA", originX + cellDis * i, originY, 0);
                _curEnemyCount++;
            }
            else
            {
                int _hp = (int)(hp * Random.Range(enemyDifficult._normalEnemyLife._lifeBegin, enemyDifficult._normalEnemyLife._lifeEnd));
                Color _col = Color.red;

                fillEnemyInfo(_curEnemyCount, _hp, _col, "EnemyA", originX + cellDis * i, originY, 0);
                _curEnemyCount++;
            }
            i++;
        }
    }

    public void Init()
    {
        if(_enemyCreateInfo == null)
        {
            _enemyCreateInfo = new EnemyCreateInfo[EnemyInfoMax];
            for (int i = 0; i < EnemyInfoMax; i++)
            {
                _enemyCreateInfo[i] = new EnemyCreateInfo();
            }
        }
        _curEnemyCount = 0;
    }

    public void initialize()
    {
        _curEnemyCount = 0;
    }
    //获取关卡对象数量
    public int getCurrentEnemyCount()
    {
        return _curEnemyCount;
    }

    //获取关卡对象属性数组
    public EnemyCreateInfo[] getEnemyInfo()
    {
        return _enemyCreateInfo;
    }

    private void fillEnemyInfo(int idx, int life, Color color, string name, float x, float y, float z)
    {
        // EnemyCreateInfo is a class and pos is a field, so the stored entry's fields are set in
        // place.
        _enemyCreateInfo[idx].life = life;
        _enemyCreateInfo[idx].color = color;
        _enemyCreateInfo[idx].name = name;
        _enemyCreateInfo[idx].pos.y = y;
        _enemyCreateInfo[idx].pos.x = x;
        _enemyCreateInfo[idx].pos.z = z;
    }
    private int _curEnemyCount;
    private EnemyCreateInfo[] _enemyCreateInfo;
}
