/*
 * Enumerations shared by the game: actions, game states, gem colours as indices and as flags,
 * wheel positions, gem pack sizes and login types.
 */
using System;

public enum ACTION
{
    NA,
    RANDOMCOLOUR,
    USEROWCOLOURS,
    FACEBOOKIMAGE,
    NAME,
    SCORE,
    POSITION
}

public enum GAMESTATES
{
    READY,
    SET,
    GO,
    OVER,
    ROUNDDONE,
    UI,
    GAME
}

public enum GEEMYINDEX
{
    NONE = -1,
    YELLOW = 0,
    BLUE = 1,
    PINK = 2,
    GEM = 3
}

/// <summary>
/// Values are powers of two so colours combine, e.g. YELLOW | PINK is 5.
/// </summary>
[Flags]
public enum GEEMYTYPE
{
    NONE = 0,
    YELLOW = 1,
    BLUE = 2,
    PINK = 4,
    GEM = 8
}

public enum GEEMYWHEELPOS
{
    PINK,
    BLUE,
    YELLOW,
    TWO_B_P,
    TWO_Y_B,
    TWO_Y_P,
    THREE,
    GEM
}

public enum Gems
{
    HandfulOfGems = 250,
    PileOfGems = 550,
    StackOfGems = 900,
    MountainOfGems = 2000
}

public enum LOGINTYPE
{
    FACEBOOK,
    GPLUS
}
