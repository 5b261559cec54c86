/*
 * Serializable holder for a single date value.
 */
using System;

[Serializable]
public class GameStateData
{
    public DateTime Date;
}
