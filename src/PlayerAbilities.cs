using System.Collections;
using UnityEngine;

//Mecânicas de habilidade do jogador
/*O jogador possui ataques simples (como Knights in Tight Spaces), ataque carregado e a magic seed,
 * então esse script tem as Coroutines dos temporizadores dessas habilidades*/
public class PlayerAbilities : MonoBehaviour
{
    public PlayerStateList pState;
    public PlayerInput pInput;

    //Simple Attack
    [Header("Simple Attack Specs")]
    [SerializeField] private float attackTime; //Tempo que o hitbox fica ativo
    [SerializeField] private int attackDMG;
    [SerializeField] private float attackCD; //Tempo entre os ataques (evita o spawn de sprites)
    [SerializeField] private float timeSinceAttack; //Linha de tempo do jogo
    [SerializeField] private float attackRadius;

    //Dependendo do eixo Y pressionado junto com o botão de ataque, muda a direção do ataque
    [Header("Simple Attack Objecs")]
    [SerializeField] private GameObject attackFront;
    [SerializeField] private GameObject attackDown;
    [SerializeField] private GameObject attackUp;
    
    [Header("Charge Attack Specs")] [Space(15)]
    [SerializeField] private int chargeAttackDMG;
    [SerializeField] private float chargeAttackStrength;
    [SerializeField] public float maxChargeAttackStrength;
    [SerializeField] private float chargeAttackCD;
    [SerializeField] private float chargeAttackTime;
    [SerializeField] private float timeSinceChargeAttack;

    [Header("Charge Attack Objecs")]
    [SerializeField] private GameObject chargedAttack;
    [SerializeField] private GameObject chargedAttackPointA;
    [SerializeField] private GameObject chargedAttackPointB;
    
    [Header("Magic Seed States")][Space(15)]
    public bool thereIsMagicSeed;
    [SerializeField] public bool magicSeedTraveling;
    [SerializeField] private bool magicSeedFalling;
    [SerializeField] public bool magicSeedReadyToTeleport;
    
    [Header("Magic Seed Specs")]
    [SerializeField] private float magicSeedSpeed;
    [SerializeField] private float magicSeedCD;
    [SerializeField] private float timeSinceMagicSeed;
    
    [Space(5)]
    [SerializeField] public float magicSeedTravelTime;
    [SerializeField] public float magicSeedTravelMaxTime;
    [SerializeField] public float magicSeedPlantTime;
    [SerializeField] public float magicSeedPlantMaxTime;
    [SerializeField] private float magicSeedWaitFallTime;

    [Header("Magic Seed Objects")]
    [SerializeField] private GameObject magicSeedPrefab;
    [SerializeField] private GameObject magicSeedLaunch;
    private GameObject magicSeedInstance;
    private Rigidbody2D magicSeedRB;
    
    [Header("Others")][Space(15)]
    [SerializeField] private LayerMask attackableLayer; //Camada de objetos que podem ser atacados
    private GameObject attackInstance;
    private Rigidbody2D rb;

    void Start()
    {
        pState = GetComponent<PlayerStateList>();
        pInput = GetComponent<PlayerInput>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        Attack();
        ChargeAttack();
        MagicSeed();
    }

    #region Simple Attack

    /// <summary>
    /// Runs every frame; a queued attack fires only once timeSinceAttack reaches attackCD, and any
    /// press arriving during the cooldown is dropped by the else branch instead of buffered.
    /// </summary>
    private void Attack()
    {
        //Para contar quando o temporizador para de passar pelo próximo ataque
        timeSinceAttack += Time.deltaTime; 
        if (pState.attacking && timeSinceAttack >= attackCD)
        {
            //O jogador fica parado no chão enquanto ataca, assim encurtando os ataques
            pState.canWalk = false; 
            
            // Restarting the cooldown here means attackCD counts from the swing, not from the end
            // of the attackTime window.
            timeSinceAttack = 0; 

            // Up wins over down and front only by the sign of yAxis; exactly zero picks the front
            // hitbox.
            GameObject attackToUse;
            //Pergunta se o Y Axi é maior (para cima) ou menor (para baixo) que 0
            if (pInput.yAxis > 0) 
            {
                attackToUse = attackUp;
            }
            else if (pInput.yAxis < 0)
            {
                attackToUse = attackDown;
            }
            else
            {
                attackToUse = attackFront;
            }

            //Instancia o objeto do ataque escolhido
            attackInstance = Instantiate(attackToUse, attackToUse.transform.position, attackToUse.transform.rotation); 
            // canWalk is restored in the same frame it was cleared, so the player is never
            // actually held in place by this block.
            pState.canWalk = true;
            attackInstance.GetComponent<SpriteRenderer>().enabled = true;
            attackInstance.transform.localScale = new Vector3(2f, 2f, 2f);
            //Pega todos os colisores que passarem pelo alcance Overlap,
            //resolvendo o problema do player se mover enquanto o ataque realiza seu ciclo
            Collider2D[] objectsToHit = Physics2D.OverlapCircleAll(attackInstance.transform.position, attackRadius, attackableLayer);
            DamageEnemy(objectsToHit, attackDMG);

            //Desabilita o ataque após um determinado tempo com essa Coroutine
            StartCoroutine(attackWaitTime()); 
        }
        else
        { 
            pState.attacking = false;
        }
    }

    #endregion

    #region Charge Attack

    private void ChargeAttack()
    {
        //Para contar quando o temporizador para de passar pelo próximo ataque
        timeSinceChargeAttack += Time.deltaTime; 

        //Se o ataque passar do limite de força, solta o ataque carregado
        if (chargeAttackStrength > maxChargeAttackStrength && pState.chargingAttack)
        {
            pState.chargingAttack = false;
            pState.realeasedChargedAttack = true;
        }

        //Substitui o ataque simples pelo ataque carregado,
        //este que fica progressivamente mais forte e mais visível quanto mais tempo
        //segurar o botão de ataque
        if (pState.chargingAttack && timeSinceChargeAttack >= chargeAttackCD)
        {
            // Exact zero only happens on the first charging frame after a release resets it, so
            // the preview sprite is switched on once per charge.
            if (chargeAttackStrength == 0)
            {
                chargedAttack.GetComponent<SpriteRenderer>().enabled = true;
            }

            //Muda as cores para cada fase do ataque, da mais aguada para a mais concentrada
            if (chargeAttackStrength < 1)
            {
                chargedAttack.GetComponent<SpriteRenderer>().color = new Color(0, 0.8f, 0);
            }
            else if (chargeAttackStrength < 2)
            {
                chargedAttack.GetComponent<SpriteRenderer>().color = new Color(0, 0.5f, 0);
            }
            else
            {
                chargedAttack.GetComponent<SpriteRenderer>().color = new Color(0, 0.2f, 0);
            }
            //Uma fase a cada mais segundos de carregamento
            chargeAttackStrength += Time.deltaTime;
        }

        //Quando é solto o botão de ataque, o ataque carregado é executado
        //e a força do ataque muda de acordo com o tempo carregado
        if (pState.realeasedChargedAttack)
        {
            //Instancia o charged attack
            attackInstance = Instantiate(chargedAttack, chargedAttack.transform.position, chargedAttack.transform.rotation); 
            
            attackInstance.transform.localScale = new Vector3(2.45f, 0.5f, 1);
            
            chargedAttack.GetComponent<SpriteRenderer>().enabled = false;

            //Muda o multiplicador de força de acordo com a força do ataque
            if (chargeAttackStrength < 1)
            {
                chargeAttackDMG = attackDMG * 2;
            }
            else if (chargeAttackStrength < 2)
            {
                chargeAttackDMG = attackDMG * 3;
            }
            else
            {
                chargeAttackDMG = attackDMG * 4;
            }

            // The area is the rectangle spanned by the two corner objects, so moving either point
            // reshapes the hit zone.
            Collider2D[] objectsToHit = Physics2D.OverlapAreaAll(chargedAttackPointA.transform.position, 
                chargedAttackPointB.transform.position, attackableLayer);
            DamageEnemy(objectsToHit, chargeAttackDMG);

            
            //Reinicia as condições do ataque carregado
            pState.realeasedChargedAttack = false;  
            // The cooldown counts from the release, and a new charge starts from zero strength.
            timeSinceChargeAttack = 0;
            chargeAttackStrength = 0;
            StartCoroutine(chargeAttackWaitTime());
        }
    }

    #endregion

    #region MagicSeed

    //Os estados de thereIsMagicSeed e readyToTeleport impedem que uma semente possa ser disparada
    //enquanto tiver uma já lançada ou no chão
    //O falling indica que a semente parou de viajar mas ainda não chegou ao chão,
    //assim a semente caindo não teleporta o jogador
    private void MagicSeed()
    {
        timeSinceMagicSeed += Time.deltaTime;
        
        // Both flags are recomputed every frame from the seed's position rather than stored
        // transitions.
        magicSeedReadyToTeleport = thereIsMagicSeed && magicSeedGrounded();
        magicSeedFalling = thereIsMagicSeed && !magicSeedTraveling && !magicSeedGrounded();
        
        // Launching needs the cooldown, which DestroyMagicSeed restarts, so a new seed can follow
        // only magicSeedCD seconds after the last one is removed.
        if (pState.sentMagicSeed && timeSinceMagicSeed > magicSeedCD)
        {
            //Cria e lança a magic seed a partir do ponto de lançamento
            magicSeedInstance = Instantiate(magicSeedPrefab, magicSeedLaunch.transform.position, 
                magicSeedLaunch.transform.rotation);
            magicSeedRB = magicSeedInstance.GetComponent<Rigidbody2D>(); //Pega o RB da instância
            
            //Se estiver virado para esquerda a multiplicação disso é -1, caso contrário é 1
            var dir = pState.lookingRight ? 1 : -1;
            magicSeedRB.velocity = new Vector2(dir * magicSeedSpeed, magicSeedRB.velocity.y);
            thereIsMagicSeed = true;
            magicSeedTraveling = true;
            
            pState.sentMagicSeed = false;
        }
        else
        {
            pState.sentMagicSeed = false;   
        }

        //Temporizador de tempo máximo até a semente cair no chão e enraizar, só acontece caso
        //a semente já tenha sido lançada
        if (thereIsMagicSeed && !magicSeedGrounded())
        {
            if (magicSeedTraveling)
            {
                magicSeedTravelTime += Time.deltaTime;
            }       
            // SetMagicSeed can push travel time to the maximum to stop the seed early; the same
            // branch then halts it.
            if (magicSeedTravelTime >= magicSeedTravelMaxTime)
            {
                magicSeedTravelTime = 0;
                magicSeedRB.velocity = new Vector2(0, 0);
                magicSeedTraveling = false;
                // magicSeedFalling was computed earlier this frame while still traveling, so it is
                // false here and the wait coroutine starts once per stop.
                if (!magicSeedFalling)
                {
                    StartCoroutine(magicSeedWaitToPlant());
                }
            }
        }
       
        //Teleporte
        if (pState.teleportToMagicSeed)
        {
            // The instance is only marked for destruction, and Destroy takes effect at frame end,
            // so its position is still readable below.
            DestroyMagicSeed();
            //O player é teleportado para a mesma posição de X e Y da semente plantada, mas no Z do próprio player
            //o Z está fixado para a câmera não se mover junto com o player no teleporte
            var teleporting = new Vector3(magicSeedInstance.transform.position.x,
                magicSeedInstance.transform.position.y, transform.position.z);
            transform.position = teleporting;
            pState.teleportToMagicSeed = false;
        }

        //Temporizador de tempo máximo até o enraizar da magic seed no chão,
        //fazendo ela ficar inerte e não funcionar mais (para não ficar travada pelo mapa)
        //Só acontece se já estiver enraizada a partir do ground checking
        if (magicSeedReadyToTeleport)
        {
            magicSeedPlantTime += Time.deltaTime;
            if (magicSeedPlantTime >= magicSeedPlantMaxTime)
            {
                magicSeedPlantTime = 0;
                DestroyMagicSeed();
            }
        }
    }

    //Checando quando a semente cai no chão (ground check para a semente)
    private bool magicSeedGrounded()
    {
        //Faz o raycast até o layer de ground
        RaycastHit2D hit = Physics2D.Raycast(magicSeedInstance.transform.GetChild(0).position, Vector2.down,
            0.01f, pState.groundLayer);

        if (hit)
        {
            return true;
        }
        return false;
    }

    //Sempre que a semente for destruída tem que fazer counter-reset de thereIsMagicSeed
    private void DestroyMagicSeed()
    {
        timeSinceMagicSeed = 0;
        magicSeedPlantTime = 0;
        Destroy(magicSeedInstance);
        thereIsMagicSeed = false;
    }
    #endregion
    
    #region Damage and Objects Hit

    //Coroutine timer até o final da animação de ataque (deletar o hitbox)
private IEnumerator attackWaitTime()
    {
        // attackInstance is shared with the charged attack, so the hitbox of this attack is kept
        // before the wait.
        GameObject attack = attackInstance;
        //Tempo de espera
        yield return new WaitForSeconds(attackTime); 
        //No fim reseta o ataque
        pState.attacking = false; 
        Destroy(attack);
    }

//Coroutine timer até o final da animação de ataque carregado (deletar o hitbox)
private IEnumerator chargeAttackWaitTime()
    {
        GameObject attack = attackInstance;
        //Tempo de espera
        yield return new WaitForSeconds(chargeAttackTime);
    
        //No fim reseta o ataque
        chargeAttackStrength = 0;
        Destroy(attack);
    }

//Após a semente parar de viajar, o timer roda e só então ela cai
private IEnumerator magicSeedWaitToPlant()
{
    yield return new WaitForSeconds(magicSeedWaitFallTime);
    // Gravity stays off until this wait ends, so a stopped seed hangs in the air for
    // magicSeedWaitFallTime seconds.
    magicSeedRB.gravityScale = 4;
}

/// <summary>
/// Every collider on attackableLayer must carry EnemyInformation and EnemyMovement; one without
/// them throws and skips the rest.
/// </summary>
private void DamageEnemy(Collider2D[] objectsToHit, int damage)
{
    foreach (Collider2D objectHit in objectsToHit)
    {
        //Pega o script do inimigo e dá o dano
        objectHit.GetComponent<EnemyInformation>().TakeDamage(damage);
        objectHit.GetComponent<EnemyMovement>().Knockbacked(transform);
    }
}

//Desenho do alcance que o ataque atinge
void OnDrawGizmos() 
{
    Gizmos.color = Color.red;
    Gizmos.DrawWireSphere(attackFront.transform.position, attackRadius);
    Gizmos.DrawWireSphere(attackDown.transform.position, attackRadius);
    Gizmos.DrawWireSphere(attackUp.transform.position, attackRadius);
}

    #endregion
}
