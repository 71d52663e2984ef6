/// <summary>
/// What a card is dropped on: one character, a group, or the board.
/// </summary>
public enum CardTargeting
{
    Solo,
    Group,
    Board
}
