using System;

[Serializable]
public class LevelConfig
{
    public float roundTime;
    // How many of the last-placed snakes leave at the end of the level.
    public int eliminatedSnakeCount;
}
