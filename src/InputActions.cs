using UnityEngine.InputSystem;

//Classe das ações de input, como a que o Unity gera a partir do Input Action Asset:
//um mapa "Player" com andar, pular, dash, ataque e magic seed
public class InputActions
{
    public readonly PlayerActions Player;

    public InputActions()
    {
        Player = new PlayerActions(new InputActionMap("Player"));
    }

    public class PlayerActions
    {
        private readonly InputActionMap map;
        public readonly InputAction Walk;
        public readonly InputAction Jump;
        public readonly InputAction Dash;
        public readonly InputAction Attack;
        public readonly InputAction MagicSeed;

        public PlayerActions(InputActionMap map)
        {
            this.map = map;
            //Andar lê um Vector2 das teclas WASD
            Walk = map.AddAction("Walk", InputActionType.Value);
            Walk.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
            Jump = map.AddAction("Jump", InputActionType.Button, "<Keyboard>/space");
            Dash = map.AddAction("Dash", InputActionType.Button, "<Keyboard>/leftShift");
            //Toque rápido é o ataque simples, segurar é o ataque carregado
            Attack = map.AddAction("Attack", InputActionType.Button, "<Keyboard>/j", "Tap,Hold");
            MagicSeed = map.AddAction("MagicSeed", InputActionType.Button, "<Keyboard>/k");
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }
}
