/*
 * Runs four independent UniTask loops on scaled frame time, all sharing one cancellation source
 * that Init creates and OnDestroy cancels. BaseTicker fires every 0.1 s, OneSecTicker and
 * AutoclickTicker fire every second, and a fourth loop waits in 10 s steps. No event fires until
 * Init is called; WaitTicks gives tick-based delays at 0.1 s per tick.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Ticker : MonoBehaviour, IService
{
    public int ticksInSecond = 10;
    public event Action BaseTicker;
    public event Action AutoclickTicker;
    public event Action OneSecTicker;

    private System.Threading.CancellationTokenSource _tickerCts;

    public void Init()
    {
        // A single token serves every loop, so one Cancel in OnDestroy ends them all.
        _tickerCts = new System.Threading.CancellationTokenSource();
        StartTicker(_tickerCts.Token);
        StartOneSecTicker(_tickerCts.Token);
        StartAutoclickTicker(_tickerCts.Token);
        StartTenSecSaveTicker(_tickerCts.Token);
    }

    public void CleanTickers()
    {
        // Assigning null drops every subscriber of these two events; subscribers of OneSecTicker
        // stay attached.
        BaseTicker = null;
        AutoclickTicker = null;
    }

    /// <summary>
    /// A tick is 0.1 s of scaled time, so 5 ticks wait 0.5 s; with Time.timeScale at 0 the wait
    /// does not advance.
    /// </summary>
    public async UniTask WaitTicks(int count, System.Threading.CancellationToken token)
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.1f * count), DelayType.DeltaTime,
            PlayerLoopTiming.Update, token);
    }

    /// <summary>
    /// Accepts fractional ticks, so 2.5 ticks wait 0.25 s; with no token passed, this wait cannot
    /// be cancelled.
    /// </summary>
    public async UniTask WaitTicks(float count)
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.1f * count));
    }

    /// <summary>
    /// The event fires after each delay, so the first BaseTicker comes 0.1 s after Init;
    /// cancellation comes out of Delay as OperationCanceledException, and the catch ends the loop
    /// quietly instead of letting it escape this async void method.
    /// </summary>
    private async void StartTicker(System.Threading.CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await UniTask.Delay(TimeSpan.FromSeconds(0.1f), DelayType.DeltaTime,
                    PlayerLoopTiming.Update, token);
                BaseTicker?.Invoke();
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private async void StartOneSecTicker(System.Threading.CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await UniTask.Delay(TimeSpan.FromSeconds(1f), DelayType.DeltaTime, PlayerLoopTiming.Update,
                    token);
                OneSecTicker?.Invoke();
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private async void StartAutoclickTicker(System.Threading.CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await UniTask.Delay(TimeSpan.FromSeconds(1f), DelayType.DeltaTime, PlayerLoopTiming.Update,
                    token);
                AutoclickTicker?.Invoke();
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private async void StartTenSecSaveTicker(System.Threading.CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await UniTask.Delay(TimeSpan.FromSeconds(10f), DelayType.DeltaTime, PlayerLoopTiming.Update,
                    token);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private void OnDestroy()
    {
        // The null-conditional calls cover a component destroyed before Init ran; Cancel comes
        // before Dispose so the pending delays observe the cancellation.
        _tickerCts?.Cancel();
        _tickerCts?.Dispose();
    }
}
