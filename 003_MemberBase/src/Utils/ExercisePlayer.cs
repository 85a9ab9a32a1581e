/*
 * Runs an interval workout for one Show as a state machine that moves through none, prepare, work,
 * rest and done, advanced by outside calls to Tick. ConfigureSession must run first because it
 * builds the machine, resets the counters and performs the first Tick. The enter handlers load
 * _timer from Prepare, Work or Rest and pick the matching tick callback. The transitions read
 * _timer, _cycle and _session to choose the next state.
 */
using System;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Excercise;

namespace Member.Base.Utils
{
    public class ExercisePlayer
    {
        /// <summary>
        /// Work phases started in the current session, reset to 0 when a session starts, so the
        /// first work phase is cycle 1.
        /// </summary>
        private long _cycle;
        private long _session;
        private SimpleStateMachine _stateMachine;
        /// <summary>
        /// Only the enter handlers below assign this.
        /// </summary>
        private Action<long> _ticker;
        private long _timer;

        public ExercisePlayer(Show exercise)
        {
            Exercise = exercise;
        }

        public Show Exercise { get; }

        public Action<long, long> OnPrepare { get; set; }

        public Action<long> OnPrepareTick { get; set; }

        public Action<long, long> OnWork { get; set; }

        public Action<long> OnWorkTick { get; set; }

        public Action<long, long> OnRest { get; set; }

        public Action<long> OnRestTick { get; set; }

        public Action OnDone { get; set; }

        public string CurrentState => _stateMachine.State;

        public void Tick()
        {
            var st1 = _stateMachine.State;
            _stateMachine.NextState();
            var st2 = _stateMachine.State;

            // The timer is reported before the decrement, so a 30 second work phase reports 30
            // down to 1, and the transitions see 0 on the next tick.
            _ticker(_timer);

            _timer--;
        }

        public void Stop()
        {
        }

        public void ConfigureSession()
        {
            _stateMachine = new SimpleStateMachine("none");
            _session = 0;
            _cycle = 0;
            _timer = 0;

            _stateMachine.AddTransition("none", () =>
            {
                if (Exercise.Prepare > 0)
                    return "prepare";

                // With no prepare phase, the session starts here instead of in the prepare enter
                // handler.
                _session++;
                _cycle = 0;

                return "work";
            });
            _stateMachine.AddTransition("prepare", () =>
            {
                if (_timer <= 0)
                    return "work";

                return "prepare";
            });
            _stateMachine.AddTransition("work", () =>
            {
                if (_timer > 0)
                    return "work";

                // When Rest is zero, the first work phase leads straight to done.
                if (Exercise.Rest > 0)
                    return "rest";

                return "done";
            });
            _stateMachine.AddTransition("rest", () =>
            {
                if (_timer > 0)
                    return "rest";

                // Example: with Prepare 10, Work 30, Rest 15, Cycles 2 and Sessions 1, the states
                // run prepare, work (cycle 1), rest, work (cycle 2), rest, done.
                if (_cycle >= Exercise.Cycles)
                {
                    if (_session >= Exercise.Sessions)
                        return "done";

                    return "prepare";
                }

                return "work";
            });

            _stateMachine.OnEnter("prepare", () =>
            {
                _session++;
                _cycle = 0;

                _timer = Exercise.Prepare;
                _ticker = OnPrepareTick;

                OnPrepare(_session, _cycle);
            });

            _stateMachine.OnEnter("work", () =>
            {
                _cycle++;
                _timer = Exercise.Work;
                _ticker = OnWorkTick;

                OnWork(_session, _cycle);
            });

            _stateMachine.OnEnter("rest", () =>
            {
                _timer = Exercise.Rest;
                _ticker = OnRestTick;

                OnRest(_session, _cycle);
            });

            _stateMachine.OnEnter("done", () =>
            {
                _ticker = (seconds) => { };
                Stop();

                OnDone();
            });

            Tick();
        }
    }
}
