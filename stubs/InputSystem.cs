// Stand-in for Unity's Input System package and uGUI's Text: action maps, Button actions, the
// 2D vector composite and the Tap and Hold interactions, fed each frame by the stand-in's
// keyboard (Engine.Hold). It is not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Interactions;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public interface IInputInteraction
    {
    }

    public class InputActionMap
    {
        internal static readonly List<InputActionMap> enabled = new List<InputActionMap>();
        private readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name)
        {
        }

        /// <summary>
        /// The name and type are ignored in this stub, and only the part of the binding after the
        /// slash is kept; Unity records them all.
        /// </summary>
        public InputAction AddAction(string name, InputActionType type = InputActionType.Value,
            string binding = null, string interactions = null)
        {
            InputAction action = new InputAction { interactions = interactions };
            if (binding != null)
            {
                action.key = InputAction.Key(binding);
            }
            actions.Add(action);
            return action;
        }

        public void Enable()
        {
            if (!enabled.Contains(this))
            {
                enabled.Add(this);
            }
        }

        public void Disable()
        {
            enabled.Remove(this);
        }

        internal static void Update()
        {
            foreach (InputAction action in enabled.ToList().SelectMany(map => map.actions))
            {
                action.Update();
            }
        }
    }

    public class InputAction
    {
        private const double tapTime = 0.2, holdTime = 0.4, slack = 1e-6;
        // Only "Tap,Hold" is used: a tap performs on a quick release, a hold once held long enough.
        internal string interactions;
        internal string key;
        private readonly Dictionary<string, string> parts = new Dictionary<string, string>();
        private Vector2 value;
        private double pressTime;
        private bool held;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public struct CallbackContext
        {
            internal Vector2 value;
            public IInputInteraction interaction { get; internal set; }
            public double duration { get; internal set; }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                // This only casts the stored Vector2, so reading a button action as float throws
                // here, where Unity returns its value.
                return (TValue)(object)value;
            }
        }

        public struct CompositeSyntax
        {
            private readonly InputAction action;

            internal CompositeSyntax(InputAction action)
            {
                this.action = action;
            }

            public CompositeSyntax With(string name, string binding)
            {
                action.parts[name] = Key(binding);
                return this;
            }
        }

        /// <summary>
        /// The composite name is ignored: every composite here reads Up, Down, Left and Right as a
        /// normalized 2D vector.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            return new CompositeSyntax(this);
        }

        // "<Keyboard>/space" is the key "space".
        internal static string Key(string binding)
        {
            return binding.Substring(binding.IndexOf('/') + 1);
        }

        private float Axis(string positive, string negative)
        {
            return (Engine.held.Contains(parts[positive]) ? 1 : 0) - (Engine.held.Contains(parts[negative]) ? 1 : 0);
        }

        internal void Update()
        {
            if (parts.Count > 0)
            {
                Vector2 now = new Vector2(Axis("Right", "Left"), Axis("Up", "Down")).normalized;
                if (now.x != value.x || now.y != value.y)
                {
                    value = now;
                    Fire(now.magnitude > 0 ? performed : canceled, null);
                }
                return;
            }
            bool down = Engine.held.Contains(key), was = Engine.before.Contains(key);
            double duration = Engine.time - pressTime;
            if (down && !was)
            {
                pressTime = Engine.time;
                held = false;
                // With interactions set, no started callback fires on press in this stub, unlike
                // Unity's Tap and Hold, which start on press.
                if (interactions == null)
                {
                    Fire(started, null);
                    Fire(performed, null);
                }
            }
            else if (down && interactions != null && !held && duration >= holdTime - slack)
            {
                held = true;
                Fire(performed, new HoldInteraction(), duration);
            }
            else if (!down && was)
            {
                if (interactions == null)
                {
                    Fire(canceled, null);
                }
                else if (duration <= tapTime + slack)
                {
                    Fire(performed, new TapInteraction(), duration);
                }
                else
                {
                    Fire(canceled, new HoldInteraction(), duration);
                }
            }
        }

        private void Fire(Action<CallbackContext> handlers, IInputInteraction interaction, double duration = 0)
        {
            handlers?.Invoke(new CallbackContext { value = value, interaction = interaction, duration = duration });
        }
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    public class TapInteraction : IInputInteraction
    {
    }

    public class HoldInteraction : IInputInteraction
    {
    }
}
