namespace FSM {
    // ステート実行後の継続.
    public enum Continuation
    {
        kContinue,  // 次のフレームも実行する
        kFinish,    // 終了して次のステートへ
    }
}
