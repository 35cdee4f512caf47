using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;

public class PlayerInput : MonoBehaviour
{
    //Declaração do Input Action Asset que contém as configurações do Input
    private InputActions inputActions;
    
    //Esse script usa de referência outros scripts do player
    public PlayerStateList pState;
    public PlayerMovement pMovement;
    public PlayerAbilities pAbilities;
    
    [Header("Walking Input")]
    public float xAxis, yAxis;

    private void Awake()
    {
        //Aqui é instanciada todas as açoes baseadas no código feito pelo asset
        //O asset gera um código baseados nas ações especificadas dentro dele
        //Esse código de saída terá as configurações de ações com atributos
        //(como os diferentes tipos de inputs que não sejam de botão)
        //e as propriedades (que fazem coisas como desabilitar tudo no Player)
        inputActions = new InputActions();
    }

    void Start()
    {
        pState = GetComponent<PlayerStateList>();
        pMovement = GetComponent<PlayerMovement>();
        pAbilities = GetComponent<PlayerAbilities>();
    }


    //Método Void que desabilita as ações no OnDisable
    //e desliga o evento de existência dos inputs
    #region OnEnable/OnDisable

    void OnEnable()
    {
        //Enable é uma propriedade do Action Asset para habilitar essa funcionalidade
        inputActions.Player.Enable();
        
        //Captura todos os eventos executados pelo Player com as ações adicionadas
        //Começando por andar, checa quando a ação foi performada ou cancelada
        inputActions.Player.Walk.performed += SetMove;
        // Canceled delivers a zero vector, which clears the axes when the stick or keys are
        // released.
        inputActions.Player.Walk.canceled += SetMove;

        inputActions.Player.Jump.started += SetJump;
        // Jump height depends on when the button comes up, judged in SetFalling against the step
        // counters.
        inputActions.Player.Jump.canceled += SetFalling;

        inputActions.Player.Dash.started += SetDash;
        
        inputActions.Player.Attack.performed += SetAttack;
        // Canceled fires for both interactions; only a hold release counts as releasing the
        // charge.
        inputActions.Player.Attack.canceled += SetReleasedAttack;
        
        inputActions.Player.MagicSeed.performed += SetMagicSeed;
    }

    void OnDisable()
    {
        //Remove os eventos adicionados no OnEnable
        inputActions.Player.Walk.performed -= SetMove;
        inputActions.Player.Walk.canceled -= SetMove;

        inputActions.Player.Jump.started -= SetJump;
        inputActions.Player.Jump.canceled -= SetFalling;

        inputActions.Player.Dash.started -= SetDash;
        
        inputActions.Player.Attack.performed -= SetAttack;
        inputActions.Player.Attack.canceled -= SetReleasedAttack;

        inputActions.Player.MagicSeed.performed -= SetMagicSeed;

        inputActions.Player.Disable();
    }

    #endregion
    
    #region SetActions
    //Métodos void que transformam os inputs lidos do asset em variáveis de movimentação e ataque
    
    //Leitor do Vector2 em relação aos eixos X e Y
    private void SetMove(InputAction.CallbackContext ctx)
    {
        //Canwalk no start é true
        if (pState.canWalk)
        {
            // While canWalk is false, input changes are ignored and the last axes stay in effect
            // until the next event.
            xAxis = ctx.ReadValue<Vector2>().x;
            yAxis = ctx.ReadValue<Vector2>().y;
        }
    }

    //Pergunta se o player está aterrissado
    //Se sim, a instância da ação é para ir para cima
    //Se não, o jogador não entra no if e não é feito nada
    //(o pulo em si é feito no PlayerMovement)
    private void SetJump(InputAction.CallbackContext ctx)
    {
        if (pState.Grounded())
        {
            pState.jumping = true;
        }
    }

    //StopJumpQuick: Caso o botão de pulo seja solto enquanto os steps pulados estão entre o threshold
    //e o jumpSteps, a força para cima é zerada imediatamente
    //
    //StopJumpSlow: Caso o botão seja solto antes do threshold, só faz parar o pulo e zerar o steps,
    //acabando com o boost de pulo (não tem como o personagem parar no céu)
    private void SetFalling(InputAction.CallbackContext ctx)
    {
        // Releasing from jumpThreshold on kills upward speed at once.
        if (pMovement.stepsJumped < pMovement.jumpSteps 
            && pMovement.stepsJumped >= pMovement.jumpThreshold 
            && pState.jumping)
        {
            pMovement.StopJumpQuick();
            return;
        }

        if (pMovement.stepsJumped < pMovement.jumpSteps
            && pMovement.stepsJumped < pMovement.jumpThreshold 
            && pState.jumping)
        {
            pMovement.StopJumpSlow();
        }
    }

    private void SetDash(InputAction.CallbackContext ctx)
    {
        if (pState.canDash)
        {
            pState.dashing = true;
        }
    }

    private void SetAttack(InputAction.CallbackContext ctx)
    {
        // Which interaction performs depends on the Attack action's configured Tap and Hold
        // interactions in the asset.
        if (ctx.interaction is TapInteraction)
        {
            pState.attacking = true;
        }
        else if (ctx.interaction is HoldInteraction)
        {
            pState.chargingAttack = true;
        }
    }

    //Caso o ataque carregado tenha sido solto com uma duração do botão pressionado
    //menor que o máximo configurado em PlayerAbilities (maxChargeAttackStrength),
    //o ataque carregado será executado
    private void SetReleasedAttack(InputAction.CallbackContext ctx)
    {
        // duration is in seconds, the same unit as chargeAttackStrength, so a release before the
        // cap fires the charge; at or past the cap PlayerAbilities already released it.
        if (ctx.interaction is HoldInteraction && ctx.duration < pAbilities.maxChargeAttackStrength)
        {
            pState.realeasedChargedAttack = true;
            pState.chargingAttack = false;
        }
    }

    //A magic seed pode ser disparada ou usada para o teleporte dependendo do estado dela no momento
    private void SetMagicSeed(InputAction.CallbackContext ctx)
    {
        // One button does three jobs: launch when no seed exists, teleport when planted, and stop
        // a traveling seed early.
        pState.sentMagicSeed = !pAbilities.thereIsMagicSeed;
        pState.teleportToMagicSeed = pAbilities.magicSeedReadyToTeleport;
        if (pAbilities.magicSeedTraveling)
        {
            // Setting travel time to the maximum makes PlayerAbilities stop the seed next frame
            // and start its fall timer.
            pAbilities.magicSeedTravelTime = pAbilities.magicSeedTravelMaxTime;
        }
    }
    
    #endregion
}
