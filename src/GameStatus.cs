/// <summary>
/// Game phases, from setup through play and pause to over.
/// </summary>
public enum GameStatus
{
    Init,
    Play,
    Pause,
    Over,
}
