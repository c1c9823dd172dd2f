/*
 * Runs a queue of states for one owner object, one state at a time. Each state is entered, then
 * executed on every Execute call until it returns something other than kContinue, then exited and
 * replaced by the next queued state. States are constructed only when they are dequeued, and they
 * get owner and machine set before Enter.
 */
using System.Collections.Generic;

namespace FSM {
    // ステートマシン.
    // OwnerType = オーナーのタイプ名.
    public class StateMachine<OwnerType>
    {
        // ステート.
        public class State : StateInterface
        {
            // オーナー.
            public OwnerType owner
            {
                get { return owner_; }
                set { owner_ = value; }
            }

            // ステートマシン.
            public StateMachine<OwnerType> machine
            {
                get { return machine_; }
                set { machine_ = value; }
            }

            // 開始.
            public virtual void Enter()
            {
            }

            // 実行.
            public virtual Continuation Execute()
            {
                return Continuation.kFinish;
            }

            // 終了.
            public virtual void Exit()
            {
            }

            // 次に実行するステートを追加する.
            protected void Push<StateClass>() where StateClass : State, new()
            {
                // Queues behind any states already pushed, so the new state runs after those.
                machine.Push<StateClass>();
            }

            // プライベート.
            private OwnerType owner_;
            private StateMachine<OwnerType> machine_;
        }

        // コンストラクタ.
        public StateMachine(OwnerType owner)
        {
            this.owner_ = owner;
        }

        // ステートを指定して追加する.
        public void Push<StateClass>() where StateClass : State, new()
        {
            // Stores a factory rather than an instance, so each push builds a fresh state when its
            // turn comes.
            sequence_.Enqueue(() => new StateClass ());
        }

        // 現在のステートを返す.
        public State GetCurrentState()
        {
            return state_;
        }

        // 終了.
        public bool IsEnd()
        {
            return (state_ == null && sequence_.Count == 0);
        }

        // 実行.
        public void Execute()
        {
            Continuation continuation = Continuation.kContinue;
            // Several finishing states can run in one call: with A and B queued and A returning
            // kFinish, A exits, B is created, entered and executed at once; the loop stops when a
            // state returns kContinue or nothing is left to run.
            do {
                if (state_ == null) {
                    if (sequence_.Count > 0) {
                        state_ = sequence_.Dequeue()();
                        if (state_ != null) {
                            state_.owner = owner_;
                            state_.machine = this;
                            state_.Enter();
                        }
                    }
                }

                // ステートを実行.
                if (state_ != null) {
                    // A state that returns kContinue is executed again on the next call without
                    // another Enter.
                    continuation = state_.Execute();
                    if (continuation != Continuation.kContinue) {
                        state_.Exit();
                        state_ = null;
                    }
                }
            } while (continuation != Continuation.kContinue && !IsEnd());
        }

        // プライベート.
        private delegate State NewStateDelegate();
        private OwnerType owner_;
        private State state_;
        private Queue<NewStateDelegate> sequence_ = new Queue<NewStateDelegate> ();
    }
}
