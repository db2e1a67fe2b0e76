/*
 * Declares seven command kinds, numbered zero to six in declaration order.
 */
using System;

namespace BrineRa.Commands
{
    public enum CommandTypeEnum
    {
        Message,
        Event,
        Key,
        PitBox,
        Action,
        Constant,
        Process
    }
}
