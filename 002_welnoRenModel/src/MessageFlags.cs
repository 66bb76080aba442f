/*
 * Bit fields: ReturnMask and FormatMask isolate nibbles whose zero members, ReturnBytes and
 * Message, need a masked equality test.
 */
using System;

namespace welnoRen.Model
{
    [Flags]
    internal enum MessageFlags
    {
        ReturnBytes   = 0x0000,
        ReturnStream  = 0x0001,
        ReturnMask    = 0x000F,
        
        Message       = 0x0000,
        Headers       = 0x0010,
        FormatMask    = 0x00F0,

        Compress      = 0x1000
    };
}
