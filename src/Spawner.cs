/*
 * Builds three fixed pools of hidden objects (tiles, point texts, bonus-time texts) once in Start,
 * then hands them out round-robin through the public SpawnTile, SpawnPointDisplayer and
 * SpawnBonusTime overloads. Each hand-out activates the object and reparents it under the caller's
 * object. If the slot's object is still active, a fresh instance is made instead and is not added
 * to the pool. Start must run before any public spawn call, because the pool arrays are null until
 * then.
 */
using UnityEngine;

/// <summary>
/// Spawn tiles objects
/// </summary>
public class Spawner : MonoBehaviour
{
    public GameObject TileCellPrefab;
    public GameObject PointTextPrefab;
    public GameObject BonusTimePrefab;

    private GameObject[] _tilePool;
    private int _tileIndex = 0;
    private GameObject[] _pointPool;
    private int _pointIndex = 0;
    private GameObject[] _bonusTimePool;
    private int _bonusTimeIndex = 0;

    /// <summary>
    /// Create the cache of gameobjects
    /// </summary>
    void Start()
    {
        _tilePool = new GameObject[30]; // 6+6+6+6+6 = 30
        for (int i = 0; i < _tilePool.Length; ++i)
        {
            // The parameterless private overload is used here; the public overload with a parent
            // is the one that hands tiles out.
            _tilePool[i] = this.SpawnTile();
        }
        _pointPool = new GameObject[10]; // 10 for all good!
        for (int i = 0; i < _pointPool.Length; ++i)
        {
            _pointPool[i] = this.SpawnPoint();
        }
        _bonusTimePool = new GameObject[2];
        for (int i = 0; i < _bonusTimePool.Length; ++i)
        {
            _bonusTimePool[i] = this.SpawnBonusTime();
        }
    }

    /// <summary>
    /// Instanciate a prefab of the pointtext
    /// </summary>
    private GameObject SpawnPoint()
    {
        var outputObject = Instantiate(this.PointTextPrefab);
        // Awake runs here, before SetActive(false), so _text and _animator are set before
        // AnimatePoint can use them.
        outputObject.GetComponent<PointView>().Awake(); // DIRTY
        outputObject.SetActive(false);
        return outputObject;
    }

    /// <summary>
    /// Instanciate a prefab of the tile
    /// </summary>
    private GameObject SpawnTile()
    {
        var outputObject = Instantiate(this.TileCellPrefab);
        outputObject.GetComponent<Tile>().Awake(); // DIRTY
        outputObject.SetActive(false);
        return outputObject;
    }

    private GameObject SpawnBonusTime()
    {
        var outputObject = Instantiate(this.BonusTimePrefab);
        outputObject.GetComponent<BonusTimeView>().Awake();
        outputObject.SetActive(false);
        return outputObject;
    }

    /// <summary>
    /// Occupe a tile for this cell
    /// </summary>
    public Tile SpawnTile(GameObject parent)
    {
        // The index advances past the slot it reads and wraps: with 30 slots, taking slot 29 sets
        // it back to 0.
        var spawnedGO = _tilePool[_tileIndex++];
        if (_tileIndex >= _tilePool.Length)
        {
            _tileIndex = 0;
        }
        // An active object is still in use, so a new instance is returned; the pool keeps its
        // size.
        if (spawnedGO.activeSelf)
        {
            spawnedGO = this.SpawnTile();
        }
        spawnedGO.SetActive(true);
        // Passing false keeps the prefab's local position, rotation and scale under the new
        // parent.
        spawnedGO.transform.SetParent(parent.transform, false);
        var tileComponent = spawnedGO.GetComponent<Tile>();
        // Reset runs on every returned tile, whether it came from the pool or was just made.
        tileComponent.Reset();
        return tileComponent;
    }

    /// <summary>
    /// Occupe a pointText in a pool
    /// </summary>
    public PointView SpawnPointDisplayer(GameObject parent)
    {
        var spawnedGO = _pointPool[_pointIndex++];
        if (_pointIndex >= _pointPool.Length)
        {
            _pointIndex = 0;
        }
        if (spawnedGO.activeSelf)
        {
            spawnedGO = this.SpawnPoint();
        }
        spawnedGO.SetActive(true);
        spawnedGO.transform.SetParent(parent.transform, false);
        return spawnedGO.GetComponent<PointView>();
    }

    public BonusTimeView SpawnBonusTime(GameObject parent)
    {
        // With two slots, calls alternate between slot 0 and slot 1.
        var spawnedGO = _bonusTimePool[_bonusTimeIndex++];
        if (_bonusTimeIndex >= _bonusTimePool.Length)
        {
            _bonusTimeIndex = 0;
        }
        if (spawnedGO.activeSelf)
        {
            spawnedGO = this.SpawnBonusTime();
        }
        spawnedGO.SetActive(true);
        spawnedGO.transform.SetParent(parent.transform, false);
        return spawnedGO.GetComponent<BonusTimeView>();
    }
}
