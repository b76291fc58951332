using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Run a game: the clock, the score, the targets and the stack of tiles to sort
/// </summary>
public class GameManager : MonoBehaviour
{
    public float TimeMax = 61f;
    public int TileCount = 5;
    public float CountdownTime = 3f;
    public int BonusTime = 3;
    public GameObject TileParent;
    public GameObject TextParent;

    private StyleHolder _styleHolder;
    private Spawner _spawner;
    private CountdownView _countdownView;

    private bool _isPlaying;
    private float _timeLeft;
    private float _countdown;
    private int _score;
    private int _bestScore;
    private int _lastScore;
    /// <summary>
    /// Slots 0 and 1 are the left side, 2 and 3 the right side
    /// </summary>
    private Tile.Type[] _targets = new Tile.Type[4];
    /// <summary>
    /// The stack, front tile first
    /// </summary>
    private List<Tile> _tiles = new List<Tile>();

    /// <summary>
    /// Get the StyleHolder, Spawner and CountdownView instances
    /// </summary>
    private void Awake()
    {
        _styleHolder = FindObjectOfType<StyleHolder>();
        _spawner = FindObjectOfType<Spawner>();
        _countdownView = FindObjectOfType<CountdownView>();
    }

    public bool IsPlaying() => _isPlaying;

    public float GetTimeLeft() => _timeLeft;

    public float GetTimeMax() => TimeMax;

    public int GetScore() => _score;

    public int GetBestScore() => _bestScore;

    public int GetLastScore() => _lastScore;

    public TileStyle GetTarget(int index) => _styleHolder.GetTileStyle(_targets[index]);

    /// <summary>
    /// Play button: start with two target colours and a full stack
    /// </summary>
    public void StartGame()
    {
        if (_isPlaying)
        {
            return;
        }
        _isPlaying = true;
        _score = 0;
        _timeLeft = TimeMax;
        var left = (Tile.Type)Random.Range(0, 4);
        var right = (Tile.Type)(((int)left + Random.Range(1, 4)) % 4);
        _targets = new[] { left, left, right, right };
        for (int i = 0; i < TileCount; ++i)
        {
            AddTile();
        }
        RestartCountdown();
    }

    /// <summary>
    /// Swipe to the left
    /// </summary>
    public void SortLeft()
    {
        Sort(0);
    }

    /// <summary>
    /// Swipe to the right
    /// </summary>
    public void SortRight()
    {
        Sort(2);
    }

    /// <summary>
    /// Run the clock and the countdown of the front tile
    /// </summary>
    void Update()
    {
        if (!_isPlaying)
        {
            return;
        }
        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0f)
        {
            GameOver();
            return;
        }
        _countdown -= Time.deltaTime;
        if (_countdown <= 0f)
        {
            _tiles[0].AnimateWrong();
            NextTile();
        }
    }

    /// <summary>
    /// Score the front tile when its type is in the side's slots, grey it otherwise
    /// </summary>
    private void Sort(int side)
    {
        if (!_isPlaying)
        {
            return;
        }
        var tile = _tiles[0];
        if (tile.TileType != _targets[side] && tile.TileType != _targets[side + 1])
        {
            tile.AnimateWrong();
            NextTile();
            return;
        }
        if (side == 0)
        {
            tile.AnimateSortLeft();
        }
        else
        {
            tile.AnimateSortRight();
        }
        int points = tile.TileBonus == Tile.Bonus.None ? 1 : 10;
        _score += points;
        _spawner.SpawnPointDisplayer(TextParent).AnimatePoint(points);
        if (tile.TileBonus == Tile.Bonus.Time)
        {
            _timeLeft += BonusTime;
            _spawner.SpawnBonusTime(TextParent).AnimateBonus(BonusTime);
        }
        // From 10 points on, slots 0 and 3 take the two types not yet used
        if (_score >= 10 && _targets[0] == _targets[1])
        {
            var unused = new List<Tile.Type> { Tile.Type.A, Tile.Type.B, Tile.Type.C, Tile.Type.D };
            unused.RemoveAll(type => type == _targets[1] || type == _targets[2]);
            _targets[0] = unused[0];
            _targets[3] = unused[1];
        }
        NextTile();
    }

    /// <summary>
    /// Send the front tile away, take a new one at the back and lay out the stack again
    /// </summary>
    private void NextTile()
    {
        _tiles[0].Desactive(0.5f);
        _tiles.RemoveAt(0);
        for (int i = 0; i < _tiles.Count; ++i)
        {
            _tiles[i].Setup(i, TileCount, _tiles[i].TileType, _tiles[i].TileBonus);
        }
        AddTile();
        RestartCountdown();
    }

    /// <summary>
    /// Take a tile of a random target type at the back of the stack
    /// </summary>
    private void AddTile()
    {
        var tile = _spawner.SpawnTile(TileParent);
        tile.Setup(_tiles.Count, TileCount, _targets[Random.Range(0, 4)], NewBonus());
        _tiles.Add(tile);
    }

    /// <summary>
    /// About one tile in ten takes a random bonus
    /// </summary>
    private Tile.Bonus NewBonus()
    {
        return Random.Range(0, 10) == 0 ? (Tile.Bonus)Random.Range(1, 4) : Tile.Bonus.None;
    }

    private void RestartCountdown()
    {
        _countdown = CountdownTime;
        _countdownView.AnimateCountdown(CountdownTime);
    }

    /// <summary>
    /// Time is up: keep the last and best scores and clear the stack
    /// </summary>
    private void GameOver()
    {
        _isPlaying = false;
        _timeLeft = 0f;
        _lastScore = _score;
        _bestScore = System.Math.Max(_bestScore, _score);
        foreach (var tile in _tiles)
        {
            tile.Desactive();
        }
        _tiles.Clear();
    }
}
