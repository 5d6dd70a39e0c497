using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// World time singleton; unlike GameManager it is not kept across scene loads.
/// </summary>
public class GameWorldManager : MonoBehaviour
{
    public static GameWorldManager _current;

    [Header("Day/Night Cycle")]
    public int _worldTime; // minutes of the day, as MapInstance._instanceTime
    public ClockSetting _clockSetting;
    public int _timeDisplay;
    public float _dayNightCycleInterval;
    public float _dayNightCycleSmooth;
    public float _currentDayNightCycleBuffer;

    [Header("Day/Night Audio")]
    public AudioSource _dayNightASrc;
    public AudioClip _rooster;
    public AudioClip _wolf;

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Awake -> Called when object becomes enabled
    public void Awake()
    {
        if (_current == null)
        {
            _current = this;
        }
        else if (_current != this)
        {
            Destroy(gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Start -> Called at start of game
    public void Start()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Update -> Called once per client update
    public void Update()
    {
        Server_DayNightCycleRuntime();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Server_DayNightCycleRuntime()
    {
        // A minute of the day passes every _dayNightCycleInterval seconds; the day wraps at 24:00.
        _currentDayNightCycleBuffer += Time.deltaTime;
        if (_currentDayNightCycleBuffer >= _dayNightCycleInterval)
        {
            _currentDayNightCycleBuffer = 0;
            _worldTime = (_worldTime + 1) % 1440;
        }

        // Displayed time is 1-based, so enum value 0 shows as 1.
        _timeDisplay = (int)_worldTime + 1;
    }
}
