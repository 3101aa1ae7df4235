/*
 * Runs one networked player character in a Unity 2D scene. The owning client reads input in Update
 * to jump, attack and walk, while remote copies only mirror animator state through the RPC*
 * methods and rebuild their look from the owner's Photon custom properties. Equipment changes go
 * through EquipItem to per-slot Equip methods, which swap sprites, set stat bonuses in stats and
 * publish item ids under the keys weap, helm, shield and body. Damage, poison ticks, leaving the
 * survival bounds and suicide all lead to Dead, which broadcasts RpcDead and, once the game is
 * over, an arena or game-over RPC that returns the player to town. Cooldowns and ring regens run
 * as tagged Timing coroutines, and each is killed by its tag before it is restarted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ES2Types;
using DG.Tweening;
using MovementEffects;
using Com.LuisPedroFonseca.ProCamera2D;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Timing tags for the regen loops started by CheckRing1 and CheckRing2. Each ring slot kills
    /// only its own tag, so swapping one ring leaves the other ring's regen running.
    /// </summary>
    private const string ring1routine = "ring1routine";
    private const string ring2routine = "ring2routine";

    /// <summary>
    /// Cast to int and used as the pool id in AnimateDead, so each enum value picks its own pooled
    /// death effect.
    /// </summary>
    public DeathEffect deathEffect;
    [SerializeField]
    WeaponTrigger weaponTrigger;
    [SerializeField]
    Animator anim;
    [SerializeField]
    SpriteRenderer hatSprite;
    [SerializeField]
    SpriteRenderer headSprite;
    [SerializeField]
    SpriteRenderer armorSprite;
    [SerializeField]
    SpriteRenderer faceSprite;
    [SerializeField]
    SpriteRenderer[] legSprites;
    [SerializeField]
    SpriteRenderer[] armSprites;
    [SerializeField]
    TextMesh nameTag;
    /// <summary>
    /// Shown over a dead online player by AnimateDead when the zone allows resurrection, and hidden
    /// again by InitCharacter and by both resurrect RPCs.
    /// </summary>
    [SerializeField]
    GameObject ressurectObject;
    [SerializeField]
    SpriteRenderer emote;

    /// <summary>
    /// Added as a force by each Jump that passes its ground or stamina check.
    /// </summary>
    private Vector2 jumpForce = new Vector2 (0, 350);
    private Rigidbody2D rigidbody;
    private Transform myTransform;
    private PlayerSprite playerSprite;
    private Pet pet;
    //Values
    public float m_MoveSpeed = 4f;
    /// <summary>
    /// Length in seconds of every attack cooldown and of the weapon-switch delay. EquipWeapon sets
    /// it to the weapon's WeaponSpeed, or to 0.5 when no weapon is equipped.
    /// </summary>
    private float m_AttackSpeed = 0.45f;
    //control
    public bool m_AttackDown = false;
    /// <summary>
    /// Directional input set from outside, where nonzero means held. Update compares each value
    /// with lastLeftDirection or lastRightDirection, so a new nonzero value runs SetDirection once,
    /// and StopMoving sets both back to 0. m_AttackDown, just above, makes Update call Attack every
    /// frame, so a held attack repeats as fast as the cooldown allows.
    /// </summary>
    public int m_Left = 0;
    public int m_Right = 0;
    //bool
    bool canAttack = true;
    /// <summary>
    /// canAttack is cleared when an attack starts and is set again only by _AttackCoolDown.
    /// switchWeaponDelay stays true for m_AttackSpeed seconds after the owner equips a weapon, and
    /// is read through SwitchWeaponDelay.
    /// </summary>
    bool switchWeaponDelay = false;
    //Mine
    PhotonView photonView;
    CharacterRaceAsset heroBase;

    ItemAsset weapon;
    ItemAsset shield;
    ItemAsset armor;
    Talvoria.PlayerStats stats;
    Collider2D collider;

    /// <summary>
    /// Set locally by Dead and on every client by RpcDead, and cleared by both resurrect RPCs.
    /// Update, Attack, Jump, the poison tick and the HP, MP and stamina regen loops all check it.
    /// </summary>
    public bool dead = false;

    /// <summary>
    /// Scratch tables for Photon player properties. Each user of heroProperties clears it first, so
    /// a send carries only the keys just set (weap, helm, shield, body or dead). properties only
    /// ever holds the zone key written by TeleportToTown.
    /// </summary>
    private Hashtable heroProperties = new Hashtable();
    private Hashtable properties = new Hashtable();

    int raceId;
    int helmId;
    int bodyId;
    /// <summary>
    /// shieldId and weaponId cache the ids last read by UpdateShieldSprite and UpdateWeaponSprite.
    /// UpdateArmorSprite checks them so that a shield or weapon keeps its arm instead of the
    /// armor's arm sprite.
    /// </summary>
    int shieldId;
    int weaponId;

    /// <summary>
    /// z coordinate picked in Start when online. Teleport always restores it, whatever z it is
    /// given, and offline it stays 0.
    /// </summary>
    int networkZPos;
    /// <summary>
    /// Last nonzero m_Left and m_Right values seen by SetDirection. Recording one zeroes the other,
    /// so turning back the other way runs SetDirection again.
    /// </summary>
    int lastLeftDirection = 0;
    int lastRightDirection = 0;
    /// <summary>
    /// Facing flag. MovePlayer uses it for the push direction, and PlaceItem receives it.
    /// </summary>
    public bool Left;
    Transform emoteTransform;
    /// <summary>
    /// One wait object, created once and reused by every HideEmote run.
    /// </summary>
    WaitForSeconds emoteWait = new WaitForSeconds(4.5f);

    #region Unity Methods
    /// <summary>
    /// Caches components and sets the direction float to 1, the value SetDirection uses for facing
    /// right, so the initial facing agrees with that encoding.
    /// </summary>
    void Awake()
    {
        collider = GetComponent<Collider2D>();
        rigidbody = GetComponent<Rigidbody2D>();
        myTransform = transform;
        playerSprite = GetComponentInChildren<PlayerSprite>();
        photonView = GetComponent<PhotonView>();

        stats = new Talvoria.PlayerStats();

        anim.SetFloat(Definitions.anim_Direction, 1);
        emote.gameObject.SetActive(false);
        //Save the emote animation transform, this is nescessary to emote any animation
        emoteTransform = emote.transform;
    }

    // Use this for initialization
    void Start()
    {
        // Re-enables the collider and physics in case a pooled or reused object starts disabled;
        // Update only changes them again when dead changes.
        emote.gameObject.SetActive(false);
        collider.enabled = true;
        rigidbody.isKinematic = false;

        AttachCamera();
        // AttachCamera acts only for the owner, but every copy registers itself with the network
        // manager.
        GameController.instance.networkManager.AddPlayer(this);

        //Set Sprites
        if (!photonView.isMine)
        {
            // Remote copies build their look from the owner's custom properties. The race index
            // selects the race asset, then the shield, armor, helm and weapon ids are read in that
            // order. UpdateWeaponSprite runs last and overwrites the right arm whenever a weapon
            // id is set.
            heroBase = GameController.instance.hud.characterCreate.RaceAssetAtIndex((int)photonView.owner.customProperties["race"]);
            headSprite.sprite = heroBase.headSprite;
            UpdateShieldSprite();
            UpdateArmorSprite();
            UpdateHelmSprite();
            UpdateWeaponSprite();
           
        }

        if (!PhotonNetwork.offlineMode)
        {
            nameTag.gameObject.SetActive (true);
            nameTag.text = photonView.owner.name;

            // Stores this controller on the owner's PhotonPlayer, so code that holds the player
            // object can reach it.
            photonView.owner.TagObject = this;

            Vector3 newPos = myTransform.position;
            // The int overload of Random.Range excludes its maximum, so z ends up between -30 and
            // 0 inclusive.
            networkZPos = Random.Range(-30, 1);
            newPos.z = networkZPos;
            myTransform.position = newPos;

            if(photonView.isMine)
            {
                GameController.instance.hud.chat.Show(true);
                GameController.instance.hud.playerListButton.SetActive(true);
            }
            else
            {                
                GameController.instance.hud.playerIndicator.Add(photonView.owner);
            }
        }
        else
        {
            // Offline there is no one to chat with or list, so the name tag and the multiplayer
            // HUD parts are hidden.
            nameTag.gameObject.SetActive (false);
            GameController.instance.hud.chat.Show(false);
            GameController.instance.hud.playerListButton.SetActive(false);
            GameController.instance.hud.playerList.Hide();
        }
    }

    /// <summary>
    /// Loads the saved inventory before the saved equipment; InitCharacter calls this after base
    /// stats are set.
    /// </summary>
    public void ReloadEquipmentFromSave()
    {
        GameController.instance.hud.inventory.Load();
        GameController.instance.hud.inventory.LoadEquipment();
    }

    /// <summary>
    /// Only the owner's character becomes the camera's single target. The camera jumps straight to
    /// it instead of easing there.
    /// </summary>
    void AttachCamera()
    {
        if(photonView.isMine)
        {
            ProCamera2D.Instance.RemoveAllCameraTargets();
            ProCamera2D.Instance.AddCameraTarget(myTransform, 1, 1, 0);
            ProCamera2D.Instance.MoveCameraInstantlyToPosition(myTransform.position);
        }
    }

    /// <summary>
    /// Clearing m_AttackDown stops a held attack across the move. Only the owner snaps the camera
    /// and brings a living pet along.
    /// </summary>
    public void Teleport(Vector3 pos)
    {
        m_AttackDown = false;

        pos.z = networkZPos;
        myTransform.position = pos;

        if(photonView.isMine)
        {
            ProCamera2D.Instance.MoveCameraInstantlyToPosition(myTransform.position);
            if(pet != null && pet.alive)
            {
                pet.Teleport(pos);
            }
        }
    }

    #region Poison & Regen

    /// <summary>
    /// Tags the loop with statusTimer_ plus the status's int value, so RemoveStatusCountdown can
    /// kill exactly that status's timer.
    /// </summary>
    public void StatusCountdown(UnitStatus status)
    {
        Timing.RunCoroutine(_StatusCountdown(status), "statusTimer_"+((int)status));
    }

    /// <summary>
    /// Clears the status in stats first, then stops its timer.
    /// </summary>
    public void RemoveStatusCountdown(UnitStatus status)
    {
        Stats.RemoveStatus(status);
        Timing.KillCoroutines("statusTimer_"+((int)status));
    }

    /// <summary>
    /// Ticks every 2 s until dead, and only Poison does anything. Each Poison tick takes 1 HP and
    /// updates the bar, passing -1 as the second argument as every current-only bar update here
    /// does. If a tick kills the player, Dead runs once and the loop ends.
    /// </summary>
    IEnumerator<float> _StatusCountdown(UnitStatus stat)
    {
        while (!dead)
        {
            yield return Timing.WaitForSeconds(2f);
            if(stat == UnitStatus.Poison)
            {
                bool alive = stats.TakeDamage(1);
                GameController.instance.hud.hp.UpdateValues(stats.currentHP, -1);
                if (!dead && !alive)
                {
                    Dead();
                    yield break;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Resets the character for race asset hero. Status, physics, base sprites and base stats are
    /// set before the saved equipment is reloaded, and HP and MP are then topped up by their max
    /// values. Only the owner starts stamina regen, under the tag regenStamina.
    /// </summary>
    public void InitCharacter(CharacterRaceAsset hero)
    {
        stats.ClearStatus();

        collider.enabled = true;
        rigidbody.isKinematic = false;

        heroBase = hero;
        
        ressurectObject.SetActive(false);
        m_AttackDown = false;
        
        InitBaseSprites();
        InitStats();
        ReloadEquipmentFromSave();
        
        AddHP(stats.MaxHP);
        AddMP(stats.MaxMP);

        if (photonView.isMine)
        {
            Timing.RunCoroutine(_RegenStamina(), "regenStamina");
            GameController.instance.myTradeNode.SetName();
        }
    }
    void InitBaseSprites()
    {
        //Set Base Sprites
        headSprite.sprite = heroBase.headSprite;
        // Index 0 of legSprites and armSprites is the left limb and index 1 the right. The Equip
        // methods rely on this: shields go on arm 0 and weapons on arm 1.
        hatSprite.sprite = heroBase.hairSprite;
        armorSprite.sprite = heroBase.bodySprite;
        //Left Leg
        legSprites[0].sprite = heroBase.legSprite;
        armSprites[0].sprite = heroBase.armSprite;
        //Right Leg
        legSprites[1].sprite = heroBase.legSprite;
        armSprites[1].sprite = heroBase.armSprite;
    }
    /// <summary>
    /// Takes base stats from the race and shows all three bars full.
    /// </summary>
    void InitStats()
    {
        stats.StatsFromBase(heroBase);
        GameController.instance.hud.hp.UpdateValues(stats.MaxHP,stats.MaxHP);
        GameController.instance.hud.mp.UpdateValues(stats.MaxMP, stats.MaxMP);
        GameController.instance.hud.stamina.UpdateValues(stats.MaxStamina, stats.MaxStamina);
    }

    // Update is called once per frame
    void Update()
    {
        // Skips input for non-owners, for dead players, when play is paused, and when stats say
        // the player is not alive. The branch below only matches physics to dead: a dead body
        // turns kinematic with its collider off, and a living one gets both back. Testing
        // collider.enabled makes each change happen once.
        if (!GameController.instance.Playing || !photonView.isMine || !stats.Alive || dead)
        {
            if(dead && collider.enabled)
            {
                rigidbody.isKinematic = true;
                collider.enabled = false;
            }
            else if(!dead && !collider.enabled)
            {
                rigidbody.isKinematic = false;
                collider.enabled = true;
            }
            return;
        }

        //Jump
        if (Input.GetKeyDown(KeyCode.A))
        {
            // Key A jumps and key S attacks. GetKeyDown fires once per press, so holding A does
            // not repeat the jump.
            Jump();
        }
        //Attack
        if (m_AttackDown || Input.GetKeyDown(KeyCode.S))
        {
            Attack();
        }
        //Left Right Movement
        if (m_Left != 0 || m_Right != 0)
        {
            // SetDirection runs only when the held value differs from the last one recorded, so
            // holding a direction does not resend the facing every frame.
            if (m_Left != 0 && (m_Left != lastLeftDirection))
            {
                
                SetDirection(true);
            }
            if (m_Right != 0 && (m_Right != lastRightDirection))
            {
                SetDirection(false);
            }
            
            MovePlayer();
            // The move flag is set and sent to other clients only on the frame it changes, which
            // gives one RPC per start of movement.
            if(!anim.GetBool(Definitions.anim_Move))
            {
                anim.SetBool(Definitions.anim_Move, true);
                if (!PhotonNetwork.offlineMode)
                {
                    photonView.RPC("RPCBoolAnim",  PhotonTargets.Others, true, Definitions.anim_Move);
                }
            }
        }
        else
        {
            // With no direction held, StopMoving clears the inputs and the move animation.
            StopMoving();
        }
    }

    #endregion Unity

    public void ValidateSurvivalZonePlayer()
    {
        if (GameController.instance.map.InSurvivalZone)
        {
            Vector3 position = myTransform.position;
            // In the survival zone the player dies outside x from -134.5 to -6.4, both ends
            // excluded, or outside y from 30, included, to 44.5, excluded. Example: position (-50,
            // 29.9) fails the y test, so Dead is called.
            bool outOfBounds = position.x <= -134.5 || position.x >= -6.4 || position.y < 30f || position.y >= 44.5;
            if (outOfBounds)
            {
                Dead();
            }
        }
    }

    /// <summary>
    /// Sets the facing and the animator direction float, 0 for left and 1 for right. The float is
    /// sent to others only when it changes, but weaponTrigger.Direction runs on every call.
    /// </summary>
    private void SetDirection(bool left)
    {
        if (left)
        {
            Left = true;
            lastLeftDirection = m_Left;
            lastRightDirection = 0;

            if (anim.GetFloat(Definitions.anim_Direction) != 0f)
            {
                anim.SetFloat(Definitions.anim_Direction, 0f);
                if (!PhotonNetwork.offlineMode)
                {
                    photonView.RPC("RPCFloatAnim", PhotonTargets.Others, 0f, Definitions.anim_Direction);
                }
            }
            weaponTrigger.Direction();
        }
        else
        {
            Left = false;
            lastRightDirection = m_Right;
            lastLeftDirection = 0;

            if (anim.GetFloat(Definitions.anim_Direction) != 1f)
            {
                anim.SetFloat(Definitions.anim_Direction, 1f);
                if (!PhotonNetwork.offlineMode)
                {
                    photonView.RPC("RPCFloatAnim", PhotonTargets.Others, 1f, Definitions.anim_Direction);
                }
            }
            weaponTrigger.Direction();
        }
    }

    /// <summary>
    /// Velocity is zeroed only when vertical speed is exactly 0, so a player who lets go in the
    /// middle of a jump or fall keeps their momentum.
    /// </summary>
    public void StopMoving()
    {
        m_Left = 0;
        m_Right = 0;
        
        if (anim.GetBool(Definitions.anim_Move))
        {
            anim.SetBool(Definitions.anim_Move, false);
            if (!PhotonNetwork.offlineMode)
            {
                photonView.RPC("RPCBoolAnim",  PhotonTargets.Others, false, Definitions.anim_Move);
            }
        }
        if (rigidbody.velocity.y == 0)
        {
            rigidbody.velocity = Vector2.zero;
        }
    }
    
    #region Dead
    
    /// <summary>
    /// Offline the RPC body runs directly. Online it is sent to all clients only if this copy is
    /// dead, and RpcResurrect itself returns early for a living player.
    /// </summary>
    public void Resurrect()
    {
        if(PhotonNetwork.offlineMode)
        {
            RpcResurrect();
        }
        else if(dead)
        {
            photonView.RPC("RpcResurrect", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Unlike Resurrect, this sends without checking dead, and RpcResurrectAtTown has no dead check
    /// either.
    /// </summary>
    public void ResurrectAtTown()
    {
        if(PhotonNetwork.offlineMode)
        {
            RpcResurrectAtTown();
        }
        else
        {
            photonView.RPC("RpcResurrectAtTown", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Runs on every client. The owner refills HP, ends the death countdown, hides the disconnect
    /// button, publishes dead = 0 so CheckForPlayersDeath on other clients counts this player as
    /// alive, and jumps. Every client restores physics and the sprite, and sets a left facing.
    /// </summary>
    [PunRPC]
    void RpcResurrect()
    {
        if(!dead)
            return;

        dead = false;

        if(photonView.isMine)
        {
            AddHP(1999);
            GameController.instance.hud.deathCountDown.EndCountDown();
            GameController.instance.hud.ShowDisconnectButton(false);
            heroProperties.Clear();
            heroProperties["dead"] = 0;
            PhotonNetwork.player.SetCustomProperties(heroProperties);

            Jump();
        }
        
        ressurectObject.SetActive(false);
        
        collider.enabled = true;
        rigidbody.isKinematic = false;
        
        GameController.instance.sound.PauseAndResumeCurrentMusic();
        GameController.instance.sound.PlaySfx(Sfx.resurrect);
        playerSprite.gameObject.SetActive(true);
        SetDirection(true);
    }

    /// <summary>
    /// Does the same restore as RpcResurrect, but first moves the player to town, which also adds
    /// HP and MP. Here music resumes only on the owner, while RpcResurrect resumes it on every
    /// client.
    /// </summary>
    [PunRPC]
    void RpcResurrectAtTown()
    {
        TeleportToTown();
        dead = false;
        GameController.instance.sound.PlaySfx(Sfx.resurrect);
        if(photonView.isMine)
        {
            GameController.instance.hud.deathCountDown.EndCountDown();
            GameController.instance.hud.ShowDisconnectButton(false);
            heroProperties.Clear();
            heroProperties["dead"] = 0;
            PhotonNetwork.player.SetCustomProperties(heroProperties);

            Jump();
            GameController.instance.sound.PauseAndResumeCurrentMusic();
        }

        ressurectObject.SetActive(false);

        collider.enabled = true;
        rigidbody.isKinematic = false;
        
        playerSprite.gameObject.SetActive(true);
        SetDirection(true);
    }

    /// <summary>
    /// The owner re-inits the town and, when online, publishes zone = -1, a value that
    /// AnimateDead's zone test rejects. Every copy then moves to the town entry, resets the
    /// resurrect marker's offset and adds HP and MP.
    /// </summary>
    public void TeleportToTown()
    {
        if(photonView.isMine)
        {
            GameController.instance.town.Init(false);
            if (!PhotonNetwork.offlineMode)
            {
                properties["zone"] = -1;
                PhotonNetwork.SetPlayerCustomProperties(properties);
            }
        }
        Teleport (GameController.instance.map.townEntry.position);

        ressurectObject.transform.localPosition = new Vector2(0.25f,0f);
        
        AddHP(1999);
        AddMP(1999);
    }

    #endregion Dead

    #region Battle
    /// <summary>
    /// Acts only while horizontal speed is strictly between -m_MoveSpeed and m_MoveSpeed. It adds a
    /// force of 20 toward the facing side, then sets horizontal velocity directly to 3 that way,
    /// which stays under the default limit of 4. If the x velocity reads exactly 0 at that point,
    /// vertical velocity drops by 1. Example: standing still facing right gives velocity (3, -1).
    /// </summary>
    public void MovePlayer()
    {
        if (rigidbody.velocity.x < m_MoveSpeed)
        {
            if (rigidbody.velocity.x > m_MoveSpeed * -1)
            {
                rigidbody.AddForce(new Vector2(Left ? -20 : 20, 0));
                float velocity = rigidbody.velocity.y;
                if (rigidbody.velocity.x == 0)
                {
                    velocity -= 1;
                }
                rigidbody.velocity = new Vector2(Left ? -3 : 3, velocity);
            }
        }
    }

    /// <summary>
    /// Food, placeable, combo book, pet and character card items are tested in that order, and each
    /// restarts the cooldown before acting. Anything else, including no weapon, is a swing, whose
    /// cooldown SwingAttack starts. Only swings are mirrored to other clients.
    /// </summary>
    public void Attack()
    {
        if (canAttack && !dead)
        {
            canAttack = false;
            
            if (weapon != null && weapon.Food)
            {
                Timing.KillCoroutines("_AttackCoolDown");
                Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
                UseEquippedFood();
            }
            else if (weapon != null && weapon.placeable)
            { 
                // The cooldown restarts even when placement is refused below. Placing needs
                // myCurrentZone other than -1, or the single id tested here, and then removes one
                // of the item from the inventory.
                Timing.KillCoroutines("_AttackCoolDown");
                Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
                //place item
                if(GameController.instance.map.myCurrentZone != -1 || weapon.id == 1819671)
                {
                    GameController.instance.dropManager.PlaceItem(myTransform.position, weapon, GameController.instance.map.myCurrentZone, Left);
                    GameController.instance.hud.inventory.RemoveItems(weapon.id, 1);
                }
                else
                {
                    GameController.instance.hud.message.Show(Definitions.kCantDropText,true);
                }
            }
            else if(weapon != null && weapon.ComboBook)
            {
                Timing.KillCoroutines("_AttackCoolDown");
                Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
                UseEquippedBook();
            }
            else if(weapon !=null && weapon.Pet)
            {
                Timing.KillCoroutines("_AttackCoolDown");
                Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
                SummonPet();
            }
            else if(weapon != null && weapon.type == ItemType.characterCard)
            {
                Timing.KillCoroutines("_AttackCoolDown");
                Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
                UseEquippedCard();
            }
            else 
            {
                SwingAttack(true);
                if (!PhotonNetwork.offlineMode)
                {
                    photonView.RPC("RPCTriggerAnim", PhotonTargets.Others, Definitions.anim_Attack);
                }
            }
        }
    }
    /// <summary>
    /// With local false, as called from RPCTriggerAnim, only the animation plays. The cooldown and
    /// weaponTrigger.Swing run only on the attacking client.
    /// </summary>
    void SwingAttack(bool local)
    {
        anim.SetTrigger(Definitions.anim_Attack);

        if(local)
        {
            Timing.KillCoroutines("_AttackCoolDown");
            Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
            weaponTrigger.Swing();
        }
    }

    /// <summary>
    /// The HUD is updated only for the owner, and only when the stats call returns true; AddMP and
    /// AddStamina follow the same rule.
    /// </summary>
    public void AddHP(int hp = 1)
    {
        if (stats.AddHP(hp) && photonView.isMine)
        {
            GameController.instance.hud.hp.UpdateValues(stats.currentHP, -1);
        }
    }

    public void AddMP(int mp = 1)
    {
        if (stats.AddMP(mp) && photonView.isMine)
        {
            GameController.instance.hud.mp.UpdateValues(stats.currentMP, -1);
        }
    }
    
    /// <summary>
    /// Returns false without touching the bar when stats.UseMp refuses. Unlike the Add methods, the
    /// bar update here has no owner check.
    /// </summary>
    public bool UseMp(int mp)
    {
        if(stats.UseMp(mp))
        {
            GameController.instance.hud.mp.UpdateValues(stats.currentMP, -1);
            return true;
        }
        return false;
    }
    public void AddStamina(int sta = 1)
    {
        if(stats.AddStamina(sta) && photonView.isMine)
        {
            GameController.instance.hud.stamina.UpdateValues(stats.currentStamina, -1);
        }
    }

    /// <summary>
    /// HP and MP are added only for positive values, each with a floating number.
    /// </summary>
    void UseEquippedFood()
    {
        if(weapon.hp > 0)
        {
            AddHP(weapon.hp);
            HealText(weapon.hp);
        }
        if(weapon.energy > 0)
        {
            AddMP(weapon.energy);
            HealManaText(weapon.energy);
        }
        
        // giveStatus wins when both flags are set. Either way the equipped item is then used up.
        if(weapon.giveStatus)
        {
            GameController.instance.hud.status.AddStatus(weapon.statusEffect, weapon.statusEffectDuration);
        }
        else if (weapon.removeStatus)
        {
            GameController.instance.hud.status.RemoveStatus(weapon.statusEffect);
        }

        GameController.instance.hud.inventory.UseEquipped();
    }

    void UseEquippedBook()
    {
        GameController.instance.hud.ShowComboBook(weapon.bookTier);
        GameController.instance.hud.combine.SetCombineListTitle(weapon.Title);
        GameController.instance.sound.PlaySfx(weapon.usedSound);
    }

    void UseEquippedCard()
    {
        GameController.instance.hud.characterCreate.UnlockCharacter(weapon.character);
        // The %s in the translated text is replaced with the title of the unlocked character.
        GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kUnlockedCharacter).Replace("%s", weapon.character.Title), false);
        GameController.instance.hud.inventory.UseEquipped();
    }

    #region CoolDowns
    /// <summary>
    /// This is the only place canAttack becomes true again. Callers kill the tagged instance before
    /// starting a new one, so an older, shorter wait cannot re-enable attacks early.
    /// </summary>
    IEnumerator<float> _AttackCoolDown()
    {
        yield return Timing.WaitForSeconds(m_AttackSpeed);
        
        canAttack = true;
    }

    /// <summary>
    /// Backs SwitchWeaponDelay for the given number of seconds; EquipWeapon kills the previous run
    /// by tag before starting this.
    /// </summary>
    IEnumerator<float> _SwitchWeapon(float wait)
    {
        switchWeaponDelay = true;
        yield return Timing.WaitForSeconds(wait);

        switchWeaponDelay = false;
    }

    public bool SwitchWeaponDelay
    {
        get { return switchWeaponDelay; }
    }
    #endregion //Cooldowns

    public void Jump()
    {
        if (!dead && rigidbody != null)
        {
            // Grounded means vertical velocity is exactly 0. A jump in the air needs at least 1
            // stamina and costs 1. Example: with 2 stamina, two air jumps are possible, then only
            // grounded jumps until regen adds more.
            bool onGround = rigidbody.velocity.y == 0f;

            if (onGround || stats.currentStamina > 0)
            {
                rigidbody.AddForce(jumpForce);
                anim.SetTrigger(Definitions.anim_Jump);
                if (!PhotonNetwork.offlineMode)
                {
                    photonView.RPC("RPCTriggerAnim", PhotonTargets.Others, Definitions.anim_Jump);
                }
                if (!onGround)
                {
                    stats.currentStamina --;
                    GameController.instance.hud.stamina.UpdateValues(stats.currentStamina, -1);
                }
            }
        }
    }

    #region Animation RPC
    
    /// <summary>
    /// These RPC bodies only touch the animator of remote copies. The parameter is sent as the int
    /// id from Definitions.
    /// </summary>
    [PunRPC]
    void RPCBoolAnim(bool v, int anim)
    {
        this.anim.SetBool(anim, v);
    }

    [PunRPC]
    void RPCFloatAnim(float f, int anim)
    {
        this.anim.SetFloat(anim, f);
    }

    /// <summary>
    /// An attack trigger goes through SwingAttack(false), so remote copies play the swing without
    /// calling weaponTrigger.Swing or starting a cooldown.
    /// </summary>
    [PunRPC]
    void RPCTriggerAnim(int anim)
    {
        if(anim == Definitions.anim_Attack)
        {
            SwingAttack(false);
        }
        else
        {
            this.anim.SetTrigger(anim);
        }
    }

    #endregion Animation RPC

    #region Regen

    IEnumerator<float> _RecoverStamina()
    {
        while(stats.HasStatus(UnitStatus.Fatigue))
        {
            yield return Timing.WaitForSeconds(1);
        }
        yield return Timing.WaitForSeconds(2.5f);
        stats.AddStamina();

        GameController.instance.hud.stamina.UpdateValues(stats.currentStamina, -1);
    }

    /// <summary>
    /// Endless loop started by InitCharacter. While Fatigue is set it waits in 1 s steps, then adds
    /// 1 stamina every 2.5 s unless the player is dead.
    /// </summary>
    IEnumerator<float> _RegenStamina(float wait = 5)
    {
        while(true)
        {
            while(stats.HasStatus(UnitStatus.Fatigue))
            {
                yield return Timing.WaitForSeconds(1);
            }
            yield return Timing.WaitForSeconds(2.5f);
            if(!dead)
            {
                AddStamina();
            }
        }
    }

    /// <summary>
    /// Started per ring by CheckRing1 or CheckRing2 with the ring's interval. Each interval it adds
    /// 1 MP if stats allow it and the player is alive, so two MP rings run two separate loops.
    /// _RegenHP below works the same way for HP.
    /// </summary>
    IEnumerator<float> _RegenMP(float wait = 5)
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(wait);
            if (stats.CanRegenMP && !dead)
            {
                AddMP();
            }
        }
    }

    IEnumerator<float> _RegenHP(float wait = 7)
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(wait);
            if (stats.CanRegenHP && !dead)
            {
                AddHP();
            }
        }
    }


    #endregion Regen

    #region Pet

    /// <summary>
    /// Removes any current pet before storing the new one, so the field never leaves an old pet
    /// behind.
    /// </summary>
    public void SetPet(Pet pet)
    {
        if(this.pet != null)
            this.pet.Remove();
        this.pet = pet;
    }


    /// <summary>
    /// The previous pet is removed first. Offline, the pet comes from a pool keyed by the weapon
    /// id. Online, the master client creates a networked pet, tags it with this player's id and
    /// tells the other clients. Any other client asks the master through RequestSummon.
    /// </summary>
    void SummonPet()
    {
        if(pet != null)
            pet.Remove();

        if(PhotonNetwork.offlineMode)
        {
            pet = FastPoolManager.GetPool(weapon.id,weapon.prefab).FastInstantiate<Pet>();
            pet.Init ();
        }
        else
        {
            
            if (PhotonNetwork.isMasterClient)
            {
                GameObject petObj = 
                    PhotonNetwork.Instantiate(weapon.prefab.name, myTransform.position, Quaternion.identity, 0);
                pet = petObj.GetComponent<Pet>();
                pet.Init();
                pet.ownerId = NetID;
                pet.photonView.RPC("RpcSetPet", PhotonTargets.Others, NetID);
            }
            else
            {
                photonView.RPC("RequestSummon", PhotonTargets.MasterClient,weapon.prefab.name, NetID);
            }
        }
        
    }

    /// <summary>
    /// Runs on the master client, on this player's copy. It ignores a request whose playerId is not
    /// this view's owner, or whose prefab name does not match the pet item the owner has published
    /// under weap. Otherwise it creates a scene object, hands its view to the requesting player and
    /// announces it to all clients through RpcSetPet.
    /// </summary>
    [PunRPC]
    void RequestSummon(string petName, int playerId)
    {
        if (playerId != NetID || !IsEquippedPetPrefab(petName))
            return;

        GameObject petObj = 
            PhotonNetwork.InstantiateSceneObject(petName, myTransform.position, Quaternion.identity, 0, null);
        for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if(PhotonNetwork.playerList[i].ID == playerId)
            {
                petObj.GetComponent<Pet>().photonView.TransferOwnership(PhotonNetwork.playerList[i]);
                petObj.GetComponent<Pet>().photonView.RPC("RpcSetPet", PhotonTargets.All, playerId);
            }
        }
    }

    private bool IsEquippedPetPrefab(string petName)
    {
        // A missing or non-int weap value, or 0 for no weapon, rejects the request.
        object weap = photonView.owner.customProperties["weap"];
        if (!(weap is int) || (int)weap == 0)
            return false;
        ItemAsset item = GameController.instance.itemList.Item((int)weap);
        return item != null && item.Pet && item.prefab != null && item.prefab.name == petName;
    }

    /// <summary>
    /// Removes the pet only if force is set or the pet's item id equals petId.
    /// </summary>
    public void UnsummonPet(int petId, bool force = false)
    {
        if(pet != null)
        {
            if(force || pet.itemAsset.id == petId)
            {
                pet.Remove();
            }
        }
    }

    #endregion Pet

    #region Equipment

    /// <summary>
    /// Routes by item type, and any type not listed goes to the weapon slot. slot matters only for
    /// rings, where 3 means Ring1.
    /// </summary>
    public void EquipItem(ItemType type, ItemAsset item, int slot)
    {
        switch(type)
        {
            case ItemType.Weapons:
                EquipWeapon(item);
                break;
            case ItemType.Shield:
                EquipShield(item);
                break;
            case ItemType.Hats:
                EquipHat(item);
                break;
            case ItemType.Armor:
                EquipChest(item);
                break;
            case ItemType.Rings:
                EquipRing(item,slot);
                break;
            default:
                EquipWeapon(item);
                break;
        }
    }
    #endregion  //Equipment

    public bool TakeDamage(int damage)
    {
        // For the owner of a living character, the damage is reduced, applied and shown, and the
        // method returns true only if this hit kills. Any other copy just plays the hit effects
        // with the raw damage and returns true.
        if (photonView.isMine && stats.Alive)
        {
            damage = CalculateDamage(damage);
            bool alive = stats.TakeDamage(damage);
            DamageText(damage);

            GameController.instance.hud.hp.UpdateValues(stats.currentHP, -1);
            GameController.instance.sound.PlaySfx(Sfx.takeDamage);
            if (!dead && !alive)
            {
                Dead();
                return true;
            }
            else
            {
                playerSprite.Flash();
            }
        }
        else
        {
            GameController.instance.sound.PlaySfx(Sfx.takeDamage);
            DamageText(damage);
            playerSprite.Flash();
            return true;
        }
        return false;
    }

    int CalculateDamage(int damage)
    {
        // Sets the lower bound of a random block roll up to ExtraDefenseValue, with the maximum
        // excluded. Worked examples: defense 40 gives block 3 + 6 = 9 and a roll of 9–39. Defense
        // 25 gives 2 + 2 = 4 and a roll of 4–24. Defense 15 gives 1 and a roll of 1–14. Defense 8
        // gives -3 and a roll of -3 to 7.
        int block = -3;

        //Calculate armor for each tier
        if(stats.ExtraDefenseValue > 30)
        {
            //Tier 4
            block = 3 + (int)(stats.ExtraDefenseValue * 0.15f);
        }
        else if(stats.ExtraDefenseValue > 20)
        {
            //Tier 3
            block = 2 + (int) (stats.ExtraDefenseValue * 0.1f);
        }
        else if (stats.ExtraDefenseValue > 10)
        {
            //Tier 2
            block = 1;
        }
        else
        {
            block = -3;
        }

        // Only a positive roll reduces damage, and a reduced hit never drops below 1. Example: 10
        // damage with a roll of 15 becomes 1, and 50 damage with a roll of 20 becomes 30.
        int random = Random.Range(block, stats.ExtraDefenseValue);
        if(random > 0 )
        {       
            damage -= random;
            if( damage <= 0)
            {
                damage = 1;
            }
        }
        return damage;
    }
    /// <summary>
    /// Logs the click, then goes through the normal death path.
    /// </summary>
    public void Suicide()
    {
        MyAnalytics.LogClick("Suicide", "Click");
        Dead();
    }

    void CheckSurvivalZone()
    {
        if(GameController.instance.map.InSurvivalZone)
        {
            // In the survival zone this posts the day count as a high score, deletes the survival
            // save when offline, and logs the death day.
            GameController.instance.social.PostHighScore((int)GameController.instance.time.day);
            if(PhotonNetwork.offlineMode)
            {
                ((SurvivalZoneController)GameController.instance.map.CurrentZone).DeleteSurvivalSave();
            }
            MyAnalytics.LogDead(GameController.instance.time.day.ToString(), "-");
        }
    }

    bool CheckForPlayersDeath()
    {
        bool gameOver = true;
        if (!PhotonNetwork.offlineMode)
        {
            // Online, the death is shown on every client and published as dead = 1 before the
            // other players are checked.
            GameController.instance.hud.ShowDisconnectButton(true);
            photonView.RPC("RpcDead", PhotonTargets.All);
            heroProperties.Clear();
            heroProperties["dead"] = 1;
            PhotonNetwork.player.SetCustomProperties(heroProperties);

            foreach(PhotonPlayer player in PhotonNetwork.otherPlayers)
            {
                //If another player is still alive, the whole game is not over
                if(player == null)
                    continue;
                
                // A dead value of 0 marks a living player, and one such player is enough to keep
                // the game going. This player then waits on the death countdown instead.
                if((int)player.customProperties["dead"] == 0)
                {
                    gameOver = false;
                    break;
                }
            }
            // Offline, RpcDead runs directly and gameOver stays true.
            if(!gameOver)
            {
                GameController.instance.hud.deathCountDown.StartCountDown();
            }
        }
        else
        {
            RpcDead();
        }
        return gameOver;
    }

    void Dead()
    {
        GameController.instance.hud.status.ClearStatus();
        // Outside play only the HUD status list is cleared. In play, the order is: mark dead,
        // handle survival bookkeeping, then broadcast the death and learn whether anyone is still
        // alive.
        if (GameController.instance.Playing)
        {
            bool canLoadGameOver = true;
            dead = true;
            m_AttackDown = false;
            
            CheckSurvivalZone();
            
            canLoadGameOver = CheckForPlayersDeath();

            // Inside a zone (myCurrentZone other than -1), offline always ends the arena, and
            // online ends it only when every player is dead. Outside a zone, the game over follows
            // the same rule.
            if (GameController.instance.map.myCurrentZone != -1)
            {
                if (PhotonNetwork.offlineMode)
                {
                    RpcArenaOver();
                }
                else if (canLoadGameOver)
                {
                    photonView.RPC("RpcArenaOver", PhotonTargets.All);
                }
            }
            else
            {
                if(canLoadGameOver)
                {
                    if (PhotonNetwork.offlineMode)
                    {
                        RPCGameOver();
                    }
                    else
                    {
                        photonView.RPC("RPCGameOver", PhotonTargets.All);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Both end RPCs run on every client. They close the death UI, take a screenshot, save, and
    /// after 1.75 s run ArenaGG or GG.
    /// </summary>
    [PunRPC]
    void RpcArenaOver()
    {
        GameController.instance.hud.deathCountDown.EndCountDown();
        GameController.instance.hud.ShowDisconnectButton(false);
        GameController.instance.screenshot.ScreenIt();
        Invoke("ArenaGG", 1.75f);

        GameController.instance.Save();
    }

    [PunRPC]
    public void RPCGameOver()
    {
        GameController.instance.hud.deathCountDown.EndCountDown();
        GameController.instance.hud.ShowDisconnectButton(false);
        GameController.instance.screenshot.ScreenIt();
        Invoke("GG", 1.75f);

        GameController.instance.Save();
    }
    
    /// <summary>
    /// Runs on every client. It freezes and disables the body, stops the move animation and plays
    /// the game-over sound, then starts the death visuals after 1 s.
    /// </summary>
    [PunRPC]
    void RpcDead()
    {
        dead = true;
        rigidbody.isKinematic = true;
        collider.enabled = false;

        if (anim.GetBool(Definitions.anim_Move))
        {
            anim.SetBool(Definitions.anim_Move, false);
        }
        GameController.instance.sound.PauseAndResumeCurrentMusic();
        GameController.instance.sound.PlaySfx(Sfx.gameover);
        Invoke("AnimateDead", 1f);
    }

    void AnimateDead()
    {
        // Pool id is the deathEffect enum value. The effect is parented to the player without
        // keeping its world position.
        GameObject instance = FastPoolManager.GetPool((int)deathEffect,null, false).FastInstantiate();
        instance.transform.SetParent(myTransform, false);

        playerSprite.gameObject.SetActive(false);

        if (!PhotonNetwork.offlineMode)
        {
            // The resurrect marker appears only online, for a zone index of 0 or more whose asset
            // allows resurrection. The -1 published by TeleportToTown never qualifies.
            int playerZone = (int)photonView.owner.customProperties["zone"];
            if (playerZone >= 0 && GameController.instance.map.Zone(playerZone).zoneAsset.canResurrect)
            {
                ressurectObject.transform.localPosition = new Vector2(0.25f, 0f);
                ressurectObject.SetActive(true);
            }
        }
    }

    void ArenaGG()
    {
        // The zone is read before map.Reset, so its id and survival flag can still go to the
        // game-over screen; with no zone they are -1 and false. GG works the same way.
        Zone zone = GameController.instance.map.CurrentZone;
        bool wasSurvival = zone == null ? false : zone.zoneAsset.survival;
        GameController.instance.map.Reset();
        TeleportToTown();
        GameController.instance.hud.ShowGameover(true, zone == null ? -1 : zone.zoneAsset.zoneId, 1, wasSurvival);
    }

    void GG()
    {
        Zone zone = GameController.instance.map.CurrentZone;
        bool wasSurvival = zone == null ? false : GameController.instance.map.CurrentZone.zoneAsset.survival;
        GameController.instance.map.Reset();
        TeleportToTown();
        GameController.instance.hud.ShowGameover(true, zone == null ? -1 : zone.zoneAsset.zoneId, 1, wasSurvival);
    }
    
    /// <summary>
    /// Each floating number is taken from the shared text pool; HealText and HealManaText differ
    /// only in the setter called.
    /// </summary>
    void DamageText(int damage)
    {
        GameObject dmgObj = FastPoolManager.GetPool(Definitions.kDmgTextPoolId, null).FastInstantiate();
        dmgObj.GetComponent<DamageText>().SetDamage(damage, null, false, myTransform.position);
    }

    public void HealText(int amount)
    {
        GameObject dmgObj = FastPoolManager.GetPool(Definitions.kDmgTextPoolId, null).FastInstantiate();
        dmgObj.GetComponent<DamageText>().SetHeal(amount, null, false, myTransform.position);
    }
    void HealManaText(int amount)
    {
        GameObject dmgObj = FastPoolManager.GetPool(Definitions.kDmgTextPoolId, null).FastInstantiate();
        dmgObj.GetComponent<DamageText>().SetMana(amount, null, false, myTransform.position);
    }


    #endregion Battle


    #region GetSet
    public PhotonView PhotonView
    {
        get { return photonView; }
    }
    /// <summary>
    /// Reports Unarmed when no weapon is equipped.
    /// </summary>
    public ItemType EquippedWeaponType
    {
        get
        {
            return weapon == null ? ItemType.Unarmed : weapon.type;
        }
    }

    public ItemAsset EquippedWeapon
    {
        get 
        { 
            return weapon;
        }
    }

    public Vector3 Position
    {
        get { return myTransform.position; }
    }

    public Vector3 LocalPosition
    {
        get { return myTransform.localPosition; }
    }

    /// <summary>
    /// Photon player id of the view's owner, used to match pet requests and ownership.
    /// </summary>
    public int NetID
    {
        get 
        { 
            return  photonView.owner.ID;
        }
    }

    public Talvoria.PlayerStats Stats
    {
        get { return stats; }
    }
    #endregion GetSet

    #region Equip

    void EquipWeapon(ItemAsset item)
    {
        weaponTrigger.Equip(item);
        weapon = item;

        // The right arm shows the weapon, or with no weapon the armor's arm sprite or the race
        // arm.
        heroProperties.Clear();
        if(weapon == null)
        {
            armSprites[1].sprite = armor == null ? heroBase.armSprite : armor.ArmSprite;
            heroProperties["weap"] = 0;
            m_AttackSpeed = 0.5f;
        }
        else
        {
            armSprites[1].sprite = weapon.sprite;
            heroProperties["weap"] = weapon.id;
            m_AttackSpeed = weapon.WeaponSpeed;
        }
        
        // For the owner, attacks and weapon switching are both blocked for the new m_AttackSpeed,
        // each through a fresh tagged coroutine.
        if(photonView.isMine)
        {
            canAttack = false;
            Timing.KillCoroutines("_AttackCoolDown");
            Timing.RunCoroutine(_AttackCoolDown(), "_AttackCoolDown");
            Timing.KillCoroutines("_SwitchWeapon");
            Timing.RunCoroutine(_SwitchWeapon(m_AttackSpeed), "_SwitchWeapon");
        }
        PhotonNetwork.player.SetCustomProperties(heroProperties);
    }

    /// <summary>
    /// Updates only the stat boost for the equipment that was added
    /// </summary>
    /// <param name="slot">Slot of equipment that chaged</param>
    /// <param name="item">New Equipment or empty item for no item</param>
    void SetExtraStats(EquipSlot slot, ItemAsset item)
    {
        // A null item zeroes every bonus for the slot. For a ring slot, only the first entry of
        // ringProperties becomes the ring's property, or None when the list is empty. CheckRing1
        // and CheckRing2 read this property afterwards.
        if(item == null)
        {
            stats.ExtraMP(slot, 0);
            stats.ExtraHP(slot, 0);
            stats.ExtraStamina(slot, 0);
            stats.ExtraDamage(slot, 0);
            stats.ExtraMDamage(slot, 0);
            stats.ExtraDefense(slot, 0);
            if(slot == EquipSlot.Ring1)
            {
                stats.ring1 = ItemProperty.None;
            }
            else if(slot == EquipSlot.Ring2)
            {
                stats.ring2 = ItemProperty.None;
            }
        }
        else
        {
            stats.ExtraMP(slot, item.extraMP);
            stats.ExtraHP(slot, item.extraHP);
            stats.ExtraStamina(slot, item.extraStam);
            stats.ExtraDamage(slot, item.extraAtk);
            stats.ExtraMDamage(slot, item.extraMagicAtk);
            stats.ExtraDefense(slot, item.extraDef);
            if(slot == EquipSlot.Ring1)
            {
                if(item.ringProperties.Length > 0)
                {
                    stats.ring1 = item.ringProperties[0];
                }
                else
                {
                    stats.ring1 = ItemProperty.None;
                }
            }
            else if(slot == EquipSlot.Ring2)
            {
                if(item.ringProperties.Length > 0)
                {
                    stats.ring2 = item.ringProperties[0];
                }
                else
                {
                    stats.ring2 = ItemProperty.None;
                }
            }
        }
    }

    void EquipHat(ItemAsset item)
    {

        heroProperties.Clear();
        if(item == null)
        {
            hatSprite.sprite = heroBase.hairSprite;
            heroProperties["helm"] = 0;
        }
        else
        {
            // The same asset is taken out of the weapon slot first. EquipWeapon(null) uses
            // heroProperties too, so the later send here carries weap = 0 along with helm. The
            // shield and chest methods below do the same.
            if(item == weapon)
            {
                EquipWeapon(null);
            }
            hatSprite.sprite = item.sprite;
            heroProperties["helm"] = item.id;
        }

        SetExtraStats(EquipSlot.Head, item);
        BarsUpdate();
        PhotonNetwork.player.SetCustomProperties(heroProperties);
    }

    /// <summary>
    /// The shield sprite goes on arm 0. With no shield, arm 0 shows the armor's arm sprite or the
    /// race arm.
    /// </summary>
    void EquipShield(ItemAsset item)
    {

        heroProperties.Clear();
        shield = item;
        if(item == null)
        {
            if(armor == null)
            {
                armSprites[0].sprite = heroBase.armSprite;
            }
            else
            {
                armSprites[0].sprite = armor.ArmSprite;
            }
            heroProperties["shield"] = 0;
        }
        else
        {
            if(item == weapon)
            {
                EquipWeapon(null);
            }
            armSprites[0].sprite = item.sprite;
            heroProperties["shield"] = item.id;
        }

        SetExtraStats(EquipSlot.Shield, item);
        BarsUpdate();
        PhotonNetwork.player.SetCustomProperties(heroProperties);
    }

    void EquipChest(ItemAsset item)
    {

        heroProperties.Clear();
        armor = item;

        if(item == null)
        {
            armorSprite.sprite = heroBase.bodySprite;
            if(shield == null)
            {
                armSprites[0].sprite = heroBase.armSprite;
            }

            armSprites[1].sprite = heroBase.armSprite;

            legSprites[0].sprite = heroBase.legSprite;
            legSprites[1].sprite = heroBase.legSprite;
            heroProperties["body"] = 0;
        }
        else
        {
            if(item == weapon)
            {
                EquipWeapon(null);
            }
            armorSprite.sprite = item.sprite;
            // The armor's arm sprite goes only on an arm not holding a shield (arm 0) or a weapon
            // (arm 1). The legs always follow the armor.
            if(shield == null)
            {
                armSprites[0].sprite = item.ArmSprite;
            }
            if(weapon == null)
            {
                armSprites[1].sprite = item.ArmSprite;
            }

            legSprites[0].sprite = item.LegSprite;
            legSprites[1].sprite = item.LegSprite;
            heroProperties["body"] = item.id;
        }

        SetExtraStats(EquipSlot.Body, item);
        BarsUpdate();
        PhotonNetwork.player.SetCustomProperties(heroProperties);
    }

    void EquipRing(ItemAsset item, int slot)
    {
        // Slot 3 is Ring1 and any other value is Ring2. Stats are set before CheckRing so the
        // regen check sees the new ring's property, and BarsUpdate then shows the new values. Ring
        // changes publish nothing to Photon.
        if(slot == 3)
        {
            if(item != null && item == weapon)
            {
                EquipWeapon(null);
            }
           
            SetExtraStats(EquipSlot.Ring1, item);
            
            CheckRing1(item);
        }
        else
        {
            if(item != null && item == weapon)
            {
                EquipWeapon(null);
            }
            
            SetExtraStats(EquipSlot.Ring2, item);
            
            CheckRing2(item);

        }
        BarsUpdate();
    }

    /// <summary>
    /// Always stops the slot's old regen. A new one starts only for HPRegen or MPRegen, using the
    /// ring's interval as its wait. item is read only in those cases, and SetExtraStats sets them
    /// only for a non-null item.
    /// </summary>
    void CheckRing1(ItemAsset item)
    {
        Timing.KillCoroutines(ring1routine);
        if(stats.ring1 == ItemProperty.HPRegen)
        {
            Timing.RunCoroutine(_RegenHP(item.interval), ring1routine);
        }
        else if (stats.ring1 == ItemProperty.MPRegen)
        {
            Timing.RunCoroutine(_RegenMP(item.interval), ring1routine);
        }
    }

    void CheckRing2(ItemAsset item)
    {
        Timing.KillCoroutines(ring2routine);
        if(stats.ring2 == ItemProperty.HPRegen)
        {
            Timing.RunCoroutine(_RegenHP(item.interval), ring2routine);
        }
        else if (stats.ring2 == ItemProperty.MPRegen)
        {
            Timing.RunCoroutine(_RegenMP(item.interval), ring2routine);
        }
    }
    /// <summary>
    /// Sends both current and max values for all three bars after an equipment change.
    /// </summary>
    void BarsUpdate()
    {
        GameController.instance.hud.hp.UpdateValues(stats.currentHP, stats.MaxHP);
        GameController.instance.hud.mp.UpdateValues(stats.currentMP, stats.MaxMP);
        GameController.instance.hud.stamina.UpdateValues(stats.currentStamina, stats.MaxStamina);
    }

    public void UpdateArmorSprite()
    {
        
        // Used by remote copies. body 0 means the race body, arm and leg sprites. The arms are
        // changed only where the cached shieldId or weaponId is 0.
        int id = (int)photonView.owner.customProperties["body"];
        if(id == 0)
        {
            armorSprite.sprite = heroBase.bodySprite;
            if(shieldId == 0)
            {
                armSprites[0].sprite = heroBase.armSprite;
            }
            if(weaponId == 0)
            {
                armSprites[1].sprite = heroBase.armSprite;
            }
            legSprites[0].sprite = heroBase.legSprite;
            legSprites[1].sprite = heroBase.legSprite;
        }
        else
        {
            ItemAsset i = GameController.instance.itemList.Item(id);
            armorSprite.sprite = i.sprite;
            if(shieldId == 0)
            {
                armSprites[0].sprite = i.ArmSprite;
            }
            if(weaponId == 0)
            {
                armSprites[1].sprite = i.ArmSprite;
            }
            legSprites[0].sprite = i.LegSprite;
            legSprites[1].sprite = i.LegSprite;
        }
    }

    public void UpdateHelmSprite()
    {
        int id = (int)photonView.owner.customProperties["helm"];
        if(id == 0)
        {
            hatSprite.sprite = heroBase.hairSprite;
        }
        else
        {
            hatSprite.sprite = GameController.instance.itemList.Item(id).sprite;
        }
    }

    public void UpdateWeaponSprite()
    {
        weaponId = (int)photonView.owner.customProperties["weap"];
        if(weaponId == 0)
        {
            if((int)photonView.owner.customProperties["body"] == 0)
            {
                armSprites[1].sprite = heroBase.armSprite;
            }
            weapon = null;
        }
        else
        {
            // Sets weaponTrigger.Weapon directly instead of calling EquipWeapon, so remote copies
            // get the sprite and weapon data without its cooldowns or property send.
            weaponTrigger.Weapon = GameController.instance.itemList.Item(weaponId);
            armSprites[1].sprite = weaponTrigger.Weapon.sprite;
            weapon = weaponTrigger.Weapon;
        }
    }

    public void UpdateShieldSprite()
    {
        // With no shield, arm 0 falls back to the race arm only when no armor is published.
        // Otherwise the armor update handles it.
        shieldId = (int)photonView.owner.customProperties["shield"];
        if(shieldId == 0)
        {
            if((int)photonView.owner.customProperties["body"] == 0)
            {
                armSprites[0].sprite = heroBase.armSprite;
            }
        }
        else
        {
            armSprites[0].sprite = GameController.instance.itemList.Item(shieldId).sprite;
        }
    }

    #endregion Equip

    #region Status

    /// <summary>
    /// Offline, every controller counts as local.
    /// </summary>
    bool IsMine
    {
        get
        {
            return (PhotonNetwork.offlineMode || photonView.isMine);
        }
    }
    /// <summary>
    /// Add a status to the player.
    /// Checks that it is the player and NOT remote player
    /// </summary>
    public void AddStatus(UnitStatus stat)
    {
        // Poison and Fatigue are blocked by an immunity property on either ring. Any accepted
        // status goes to the HUD status list with duration 10.
        if(!IsMine)
            return;

        if(stat == UnitStatus.Poison)
        {
            if(stats.ring1 == ItemProperty.PoisonImmune || 
               stats.ring2 == ItemProperty.PoisonImmune)
            {
                return;
            }
        }
        if(stat == UnitStatus.Fatigue)
        {
            if(stats.ring1 == ItemProperty.FatigueImmue || 
               stats.ring2 == ItemProperty.FatigueImmue)
            {
                return;
            }
        }
        GameController.instance.hud.status.AddStatus(stat, 10);
    }

    public void RemoveStatus(UnitStatus stat)
    {
        GameController.instance.hud.status.RemoveStatus(stat);
    }

    #endregion Status

    #region Emotes
    
    /// <summary>
    /// Shows the emote on this client directly and sends the same emote index to the other clients.
    /// </summary>
    public void ShowEmote(int emote)
    {
        RpcShowEmote(emote);
        photonView.RPC("RpcShowEmote", PhotonTargets.Others, emote);
    }

    [PunRPC]
    void RpcShowEmote(int emote)
    {
        GameController.instance.sound.PlaySfx(Sfx.emote);
        this.emote.sprite = GameController.instance.hud.chat.EmoteAtIndex(emote);
        this.emote.gameObject.SetActive(true);
        emoteTransform.DOShakeScale(4f, 0.5f);

        // Stops an earlier HideEmote so a repeated emote stays the full 4.5 s. It affects only
        // coroutines started with StartCoroutine on this component, not the Timing ones.
        StopAllCoroutines();
        StartCoroutine(HideEmote());
    }

    IEnumerator HideEmote()
    {
        yield return emoteWait;
        this.emote.gameObject.SetActive(false);
    }
    #endregion //Emote
}
