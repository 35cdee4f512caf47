using UnityEngine;

//Os estados de todas as ações do jogador estão nesse script
//Os estados são pegos por todos os outros scripts para decidirem o que fazer
public class PlayerStateList : MonoBehaviour
{
    #region States
    /*O estado de walking pode ser usado para a animação do player mudando de idle, walking para walking faster
     * Ou até mesmo para correr também seria possível*/

    [Header("Ground Checking")]
    [SerializeField] public Transform groundTransform;
    [SerializeField] public float groundCheckY;
    [SerializeField] public float groundCheckX;
    [SerializeField] public LayerMask groundLayer;
    [Space(5)]
    [Header("Roof Checking")]
    [SerializeField] public Transform roofTransform;
    [SerializeField] public float roofCheckY;
    [SerializeField] public float roofCheckX;
    
    //Define se é possível que o player caminhe em ataque
    public bool canWalk = true;
    
    //Andar
    [Header("Walk States")][Space(5)]
    public bool walking;
    
    //Dash
    public bool canDash = true;
    [Header("Dash States")][Space(5)]
    public bool dashing;
    
    //Jump
    public bool canJump = true;
    [Header("Jump States")][Space(5)]
    public bool jumping;
    
    //Attack
    [Header("Attack States")][Space(5)]
    public bool attacking;
    public bool chargingAttack;
    public bool realeasedChargedAttack;
    public bool sentMagicSeed;
    public bool teleportToMagicSeed;
    public bool canTeleportToMagicSeed;
    public bool knockbacked;

    //Others
    [Header("Others")][Space(5)]
    public bool lookingRight = true;

    #endregion

    #region Checking
    //Respostas de colisão do raycast para o groundLayer (otimização) retorna o bool
    public bool Grounded()
    {
        RaycastHit2D hit1 = Physics2D.Raycast(groundTransform.position, Vector2.down, 
            groundCheckY, groundLayer);
        //Checa no centro, na esquerda e na direita transforms para ficar mais eficaz
        RaycastHit2D hit2 = Physics2D.Raycast(groundTransform.position + new Vector3(-groundCheckX, 0), Vector2.down, 
            groundCheckY, groundLayer);
        RaycastHit2D hit3 = Physics2D.Raycast(groundTransform.position + new Vector3(groundCheckX, 0), Vector2.down, 
            groundCheckY, groundLayer);

        //Caso alguma dessas retorne o bool true, e não seja nulo, vai ser atribuído o estado de verdadeiro se o player
        //está colidindo com o "chão"
        if (hit1 || hit2 || hit3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same three-ray layout pointing up; it uses groundLayer, so ceilings must be on the ground
    /// layer.
    /// </summary>
    public bool Roofed()
    {
        RaycastHit2D hit1 = Physics2D.Raycast(roofTransform.position, Vector2.up, 
            roofCheckY, groundLayer);
        RaycastHit2D hit2 = Physics2D.Raycast(roofTransform.position + new Vector3(-roofCheckX, 0), Vector2.up, 
            roofCheckY, groundLayer);
        RaycastHit2D hit3 = Physics2D.Raycast(roofTransform.position + new Vector3(roofCheckX, 0), Vector2.up, 
            roofCheckY, groundLayer);

        if (hit1 || hit2 || hit3)
        {
            return true;
        }
        return false;
    }
    
    //Desenha os raycasts com Gizmos
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(groundTransform.position, 
            groundTransform.position + new Vector3(0, -groundCheckY));
        Gizmos.DrawLine(groundTransform.position + new Vector3(-groundCheckX, 0), 
            groundTransform.position + new Vector3(-groundCheckX, -groundCheckY));
        Gizmos.DrawLine(groundTransform.position + new Vector3(groundCheckX, 0), 
            groundTransform.position + new Vector3(groundCheckX, -groundCheckY));

        Gizmos.DrawLine(roofTransform.position,
            roofTransform.position + new Vector3(0, roofCheckY));
        Gizmos.DrawLine(roofTransform.position + new Vector3(-roofCheckX, 0),
            roofTransform.position + new Vector3(-roofCheckX, roofCheckY));
        Gizmos.DrawLine(roofTransform.position + new Vector3(roofCheckX, 0),
            roofTransform.position + new Vector3(roofCheckX, roofCheckY));
    }
    #endregion
}
