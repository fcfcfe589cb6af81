using OxygenProxy;

namespace OxygenEngine.Model
{
    /*
       CUT   = 0000 0000, All Bits Off
       WARM  = 0000 0001, Bit 0
       WARM  = 0000 0010, Bit 1
       CLOSE = 0000 0100, Bit 2
       PRIV  = 0000 1000, Bit 3
       SNAP  = 0001 0000, Bit 4
    */
    public enum FaderChannelState : int
    {
        // All bits off
        off = 0,
        // CUT,  Subset of (ACTIVE) => INACTIVE + OFF 
        warm_under = 1 << 0,
        warm_over = 1 << 1,
        on = 1 << 2,
        // PRIV event info 
        priv = 1 << 3,
        // SNAP
        snapshot_ready = 1 << 4,
        // Sum of things! Never use this flag ALONE
        // Check with :
        // x & FaderChannelState.active (==0) ? --> INACTIVE 
        // x & FaderChannelState.active (!=0) ? --> ACTIVE
        active = on | priv | snapshot_ready,
        // There is no specific flag for INACTIVE. It is present
        // only when a channel is OFF or subset of "WARM"; 
        inactive = off | warm_under | warm_over,
        pfl = 1 << 5,
        onAir = on,
        onDa = warm_under,
        onAd = warm_over,
        onDd = warm_under | warm_over,
        semiON = warm_under | warm_over
    }
}
