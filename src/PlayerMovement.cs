using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    //Esse script usa de referência outros scripts do player
    public PlayerStateList pState;
    public PlayerInput pInput;

    [Header("Walk")]
    [SerializeField] private float walkSpeed;

    [SerializeField] private float chargingWalkSpeed;

    [Header("Dash")][Space(5)]
    [SerializeField] private float dashSpeed;
    [SerializeField] private float dashCD;
    [SerializeField] private float dashTime;
    [SerializeField] private float dashDir;
    [SerializeField] private float timeSinceDash;

    [Header("Knockback")][Space(5)]
    [SerializeField] private float knockbackVel;
    [SerializeField] private float knockbackTime;

    [Header("Jump")][Space(8)]
    [SerializeField] private float jumpSpeed;
    [SerializeField] private float fallSpeed;
    [SerializeField] public int jumpSteps;
    [SerializeField] public int jumpThreshold; //Limite para se cancelar o pressionar do botão de jump
    [SerializeField] public int stepsJumped; //Quantos steps foram pulados
    
    [Header("Others")][Space(5)]
    [SerializeField] private Transform playerPivot;
    
    private Rigidbody2D rb;
    private TrailRenderer tr;
    
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        tr = GetComponent<TrailRenderer>();
        pState = GetComponent<PlayerStateList>();
        pInput = GetComponent<PlayerInput>();
    }

    void Update()
    {
        Flip();
        Walk(pInput.xAxis);
        Dash(dashDir);
    }
    //Distância só altera com FixedUpdate
    private void FixedUpdate()
    {
        Jump();
    }

    #region Walking
    //Movimentação das teclas Horizontais
    private void Walk(float MoveDirection)
    {
        //Basicamente é stateWalk = MoveDirection != 0
        pState.walking = MoveDirection == 0 ? false : true;
        float distInstant = pState.chargingAttack ? chargingWalkSpeed : walkSpeed; //Velocidade aos poucos
        //Durante o knockback a velocidade horizontal desacelera aos poucos até 0
        var velResult = pState.knockbacked && pState.canWalk ? 
            Mathf.Lerp(rb.velocity.x, 0, Time.deltaTime * 3) : MoveDirection * distInstant; 
        //rb.Vel que acontece o movimento sem alterar o Y
        rb.velocity = new Vector2(velResult, rb.velocity.y); 
    }
    #endregion
    
    #region Jumping
    private void Jump()
    {
        if (pState.jumping && pState.canJump 
                           && !pState.knockbacked && !pState.chargingAttack) //Se as flags combinarem
        {
            // Each FixedUpdate while held adds one step, so the rise lasts at most jumpSteps
            // physics ticks and a ceiling hit ends it early.
            if (stepsJumped < jumpSteps && !pState.Roofed()) //Se o número de passos pulados for menor do que o designado && não bateu na cabeça
            {
                rb.velocity = new Vector2(rb.velocity.x, jumpSpeed); //É adicionado uma força pra cima até mudar a condição lá no PlayerInput
                    stepsJumped++;
            }
            else     
            {
                StopJumpSlow();
            }
        }
        
        //Faz com que a queda não cresça exponencialmente: caso a velocidade de queda passe do
        //máximo de velocidade que ele pode cair, um clamp é feito e é selecionado o valor negativo
        //do valor máximo fallSpeed, o clamp vai de -fallspeed até infinito positivo
        if (rb.velocity.y < -Mathf.Abs(fallSpeed))
        {
            rb.velocity = new Vector2(rb.velocity.x, 
                Mathf.Clamp(rb.velocity.y, -Mathf.Abs(fallSpeed), Mathf.Infinity));
        }
    }
    
    //StopJumpQuick é chamado se o jogador tiver, de início, pressionando o botão de
    //jump (jumping estar marcado como true) e muito rapidamente o jogador largar o botão,
    //ele a força para cima é posta no 0 instantaneamente como dentro do Jump.
    //Além de que ocorre também o stepsJumped ser colocado como 0, assim não tendo resíduo
    //de força para cima
    public void StopJumpQuick()
    {
        stepsJumped = 0;
        pState.jumping = false;
        rb.velocity = new Vector2(rb.velocity.x, 0);
    }

    //Encerra o pulo sem zerar a velocidade, apenas para de injetar força para cima
    public void StopJumpSlow()
    {
        stepsJumped = 0;
        pState.jumping = false;
    }
    #endregion

    #region Dash
    private void Dash(float dashDir)
    {
        //TR é o trail renderer dos traços de dash
        
        //O Dash só é recarregado (junto com canJump) quando o player estiver no chão

        //Dá o contador de quando acabar o dash, caso o jogador pressione o botão de dash
        timeSinceDash += Time.deltaTime; //Passa tempo!!!

        //Evita também que o dash aconteça junto com o ataque carregado e usar esse dash de novo antes do cooldown
        //tr.emitting ativa o Trail Renderer dentro do player enquanto está dashando
        if (pState.dashing && timeSinceDash >= dashCD && !pState.chargingAttack) 
        {
            // The branch repeats every frame of the dash, so StopDashing is started on the first
            // one only, while canDash is still set.
            if (pState.canDash)
            {
                StartCoroutine(StopDashing());
            }
            pState.canDash = false;
            pState.canJump = false;
            tr.emitting = true;
            rb.gravityScale = 0;
            // The dashDir argument is overwritten here from facing, so the passed value is never
            // used.
            dashDir = pState.lookingRight ? 1 : -1;
            //A coroutine StopDashing encerra o dash após o dashTime
            rb.velocity = new Vector2(dashDir, 0) * dashSpeed;
        }
        else
        {
            pState.dashing = false;
            // dashing was just set false, so this reduces to a ground check; dash and jump
            // recharge only on landing.
            if (!pState.dashing && pState.Grounded())
            {
                pState.canDash = true;
                pState.canJump = true;
            }
        }
    }

    private IEnumerator StopDashing()
    {
        //Fator que segura o dash
        yield return new WaitForSeconds(dashTime);
        
        timeSinceDash = 0;
        tr.emitting = false;
        pState.canWalk = true;
        pState.dashing = false; //Encerra o dash, reiniciando a contagem do cd de dash
        // Gravity is restored to a fixed 6, not the value it had before the dash.
        rb.gravityScale = 6;
    }
    #endregion

    #region Knockback

    public void Knockback(Transform t)
    {
        Vector3 knockbackDirection = transform.position - t.position;
        pState.knockbacked = true;
        // Direction points from the hitter to the player, so vertical offset also launches the
        // player up or down.
        rb.velocity = knockbackDirection.normalized * knockbackVel;
        StartCoroutine(StopKnockback());
    }

    private IEnumerator StopKnockback()
    {
        yield return new WaitForSeconds(knockbackTime);
        // Tints the sprite when knockback ends; PlayerStats tints it black on damage.
        gameObject.GetComponent<SpriteRenderer>().color = Color.cyan;
        
        pState.knockbacked = false;
    }

    #endregion
    
    #region Flip

    void Flip()
    {
        if (pInput.xAxis < 0 && pState.lookingRight)
        {
            // Rotating 180 degrees on Y mirrors children too, so attack and launch points follow
            // the facing side.
            transform.Rotate(0, 180, 0);
            pState.lookingRight = !pState.lookingRight;
        }
        else if (pInput.xAxis > 0 && !pState.lookingRight)
        {
            transform.Rotate(0, 180, 0);
            pState.lookingRight = !pState.lookingRight;
        }
    }

    #endregion
}
