using System;
using UnityEngine;

/// <summary>
/// Measures seconds between Start and Stop, adding up across runs until Reset. By default it reads the
/// game clock; new StopWatch(false) reads the system clock, which keeps running while the app is paused.
/// </summary>
public class StopWatch
{
	private bool _useGameTime;
	private double _startTime;
	private double _accumulated;

	public bool Running { get; private set; }

	/// <summary>
	/// The total when Stop was last called.
	/// </summary>
	public float LastDuration { get; private set; }

	public StopWatch(bool useGameTime = true)
	{
		this._useGameTime = useGameTime;
		this.Reset();
	}

	public float Duration
	{
		get
		{
			return (float)(this.Running ? this._accumulated + (this.Now() - this._startTime) : this._accumulated);
		}
	}

	public void Start()
	{
		if (!this.Running)
		{
			this._startTime = this.Now();
			this.Running = true;
		}
	}

	public void Stop()
	{
		if (this.Running)
		{
			this._accumulated += this.Now() - this._startTime;
			this.Running = false;
		}
		this.LastDuration = (float)this._accumulated;
	}

	public void Reset()
	{
		this._accumulated = 0.0;
		this.Running = false;
	}

	private double Now()
	{
		return this._useGameTime ? (double)Time.time : (DateTime.UtcNow - DateTime.MinValue).TotalSeconds;
	}
}
