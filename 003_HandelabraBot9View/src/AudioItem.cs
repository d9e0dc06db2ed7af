/*
 * Enumerations for audio: channel kinds, whether a sub-item is a Clip or an Item, and how
 * sub-items are picked.
 */
using System;

public enum AudioChannelType
{
    Default,
    Music,
    Ambience
}

public enum AudioSubItemType
{
    Clip,
    Item
}

public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens
}
