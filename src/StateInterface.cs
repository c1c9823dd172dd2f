namespace FSM {
    // ステートのインターフェース.
    public interface StateInterface
    {
        // 開始.
        void Enter();

        // 実行.
        Continuation Execute();

        // 終了.
        void Exit();
    }
}
