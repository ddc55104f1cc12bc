/*
 * Tracks nitro fuel in physics steps. While nitro is on, Drivetrain calls Tick once per
 * FixedUpdate, and nitro switches off when the count reaches zero. Toggle calls Drivetrain back so
 * the speed limits and sounds follow, and it switches the particle and fire effects. Refills add
 * steps, capped at the full amount.
 */
using UnityEngine;

public class Nitro : MonoBehaviour {

    Drivetrain dt;

    public bool on;

    private float timePerTank = 5f;
    private int tankCount = 4;

    public GameObject[] fires;
    public ParticleSystem[] particles;

    private int maxTicks;
    private int ticks;
    private int ticksPerTank;

    public float maxSpeedIncrease = 50f;

    public float MaxTime { get { return tankCount * timePerTank; } }
    public float TimePerTank { get { return timePerTank; } }
    public int TankCount { get { return tankCount; } }
    public float TimeLeft { get { return ticks / ticksPerTank * timePerTank; } }
    public float FillPercent { get { return (float)ticks / maxTicks; } }

    void Awake() {
        dt = GetComponent<Drivetrain>();
    }

    void Start() {        
        CalcTicks();
    }

    void CalcTicks() {
        // For example, a 5-second tank at a physics step of 0.02 gives 250 ticks per tank, and 4
        // tanks give 1000 ticks in all. Calling this refills the whole supply.
        ticksPerTank = (int)(timePerTank / Time.fixedDeltaTime);
        maxTicks = ticksPerTank * tankCount;
        ticks = maxTicks;
    }

    public void LoadParams(NitroParams nitroParams) {
        maxSpeedIncrease = nitroParams.maxSpeed;
        tankCount = nitroParams.tanks;
        timePerTank = nitroParams.timePerTank;
        CalcTicks();
    }

    void Toggle(bool enable) {
        on = enable;
        if (enable) {
            dt.NitroStarted();
        } else {
            dt.NitroStopped();
        }
        for (int i = 0; i < particles.Length; i++) {
            if (enable) {
                particles[i].Play();
            } else {
                // On stop, particles stop and give a last burst of 10.
                particles[i].Stop();
                particles[i].Emit(10);
            }
        }
        for (int i = 0; i < fires.Length; i++) {
            if (enable) {
                fires[i].SetActive(true);
            } else {
                fires[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns false when the fuel is empty, so the caller can clear the request.
    /// </summary>
    public bool Activate() {
        if (CanFire()) {
            Toggle(true);
            return true;
        }
        return false;
    }

    public void Deactivate() {
        Toggle(false);
    }

    public bool CanFire() {
        return ticks > 0;
    }

    /// <summary>
    /// Runs once per physics step while nitro is on, so one tank lasts timePerTank seconds.
    /// </summary>
    public void Tick() {
        ticks -= 1;
        if (ticks <= 0) {
            Toggle(false);
        }
    }

    public void Refill() {
        ticks = maxTicks;
    }

    /// <summary>
    /// For example, 2 seconds at a step of 0.02 adds 100 ticks.
    /// </summary>
    public void RefillTime(float time) {
        ticks += (int)(time / Time.fixedDeltaTime);
        if (ticks > maxTicks)
            ticks = maxTicks;
    }

    /// <summary>
    /// For example, 0.25 of 1000 ticks adds 250.
    /// </summary>
    public void RefillPerc(float percentage) {
        ticks += (int)(maxTicks * percentage);
        if (ticks > maxTicks)
            ticks = maxTicks;
    }

    public void RefillTanks(int tanks) {
        ticks += tanks * ticksPerTank;
        if (ticks > maxTicks)
            ticks = maxTicks;
    }

    public string GetDebugString() {
        if (ticksPerTank > 0) {
            // Shows whole tanks left and the remaining seconds.
            return (ticks / ticksPerTank).ToString("d") + "/" + (ticks * Time.fixedDeltaTime).ToString("f2");
        } else {
            return "Not init'd";
        }
    }
}
