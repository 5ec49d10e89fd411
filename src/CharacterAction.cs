/// <summary>
/// What an AR character does when tapped, or how it reacts to what another one does.
/// </summary>
public enum CharacterAction
{
    Idle,
    PlayInstrument,
    UseFan,
    RingGong,
    Laugh,
    Attack,
    Sleep,
    Eat,
    Dance,
    Afraid,
    Spook,
    Wind
}
