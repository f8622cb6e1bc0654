/// <summary>
/// A part of the game that Game switches on and off by EGameState.
/// </summary>
public interface IState
{
    bool IsActiveDuringState(EGameState state);
    void Init();
    void StateEnter(EGameState previouseState, EGameState currentState);
    void StateUpdate(UIInput uiInput);
    void StateExit(EGameState previouseState, EGameState currentState);
    void StateChange(EGameState previouseState, EGameState currentState);
}
