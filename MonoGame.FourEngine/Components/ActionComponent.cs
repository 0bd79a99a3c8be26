/*
 * Turns a delegate into a component: each update runs the base update, then the action with the
 * same arguments; a null action does nothing.
 */
using System;

namespace MonoGame.FourEngine.Components
{
    public class ActionComponent : Component
    {
        private Action<UpdateEventArgs> _action;

        public ActionComponent( Action<UpdateEventArgs> action )
        {
            _action = action;
        }

        public override void OnUpdate( UpdateEventArgs args )
        {
            base.OnUpdate( args );

            _action?.Invoke( args );
        }
    }
}
