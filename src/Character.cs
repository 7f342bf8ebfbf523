using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Body of a player: movement, animation, body sockets for gear and weapons, and the state
/// exchanged with the server.
/// </summary>
public class Character : MonoBehaviour
{
	private CharacterController CharacterController;
	private Vector3 gravity;

	[Header("Settings")]
	[SerializeField] private float walkSpeed;
	[SerializeField] private float gravityConstant;
	[SerializeField] private float jumpStrength;

	public Animator Anim;

	public Transform SocketWeapon;
	[Header("Sockets Reference")]
	public Transform[] ArraySocketItensBar;

	public GameObject PrefabCameraDead;
	private ScPlayerStatus StatusPlayer;

	private float timeLerpAiming = 0;

	[Header("BAG Equiped Reference")]
	public ScItem Bag;

	[Header("Weapon Equiped Reference")]
	public ScWeapons WeaponEquiped;
	public ScWeapons WeaponPrimary;
	public ScWeapons WeaponSecundary;

	[Header("Colete Capacete Equiped Reference")]
	public ScItem Colete;
	public ScItem Capacete;
	public ScItem[] ItemsUtilitarios = new ScItem[5];

	//LIMITADOR DE ANGULAÇÃO DA CINTURA
	private float Max = 0.56f;   
	private float Min = -0.48f;

	//variavel para desativar animações e movimentações quando estiver MORTO
	public bool Desativado = false;

	[Header("RAYCAST INFO")]
	private Transform direcao;
	private Vector3 pointTarget;

	private InputData Inputs;  //Inputs do cliente

	/// <summary>
	/// Locks and hides the cursor for every Character created, including remote players.
	/// </summary>
	private void Awake()
	{
		Anim = GetComponentInChildren<Animator>();
		StatusPlayer = GetComponent<ScPlayerStatus>();
		CharacterController = GetComponent<CharacterController>();
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}

	public bool IsGround()
	{
		return CharacterController.isGrounded;
	}

	private void Update()
	{
		if (Desativado)
		{
			return;
		}
		AnimationCharacter();
	}

	//Retorna a referencia do socker buscado, de acordo com o nome passado
	public Transform GetSocket(string nameSocket)
	{
		Transform socket = null;
		for (int i = 0; i < ArraySocketItensBar.Length; i++)
		{
			if (ArraySocketItensBar[i].name == nameSocket)
			{    
				socket = ArraySocketItensBar[i];
			}     
		}
		return socket;
	}

	//Remove item do socket passado e Adciona ao inventario do player
	public void RemoveItemSocket(Transform socket)
	{
		if (socket.childCount == 0) 
		{
			return;
		}

		ScItem itemSocket = socket.GetChild(0).GetComponent<ScItem>();

		ScStructSlot structItem = new ScStructSlot();
		structItem.item = itemSocket.itemStruct;
		structItem.Quantity = itemSocket.dropQuantity;

		if (GetComponent<ClientPlayer>().Inventory.AddInventory(structItem))
		{
			Destroy(itemSocket.gameObject); //Deleta o item do socket caso seja adiionado com sucesso
		}
	}

	//remove e Instancia o item(passado como parametro) em um socket definido, de acordo com o idslot passado
	public void InstantiateInSocketBar(int idslot, ScItem item)
	{
		ScStructSlot structSlot = new ScStructSlot();
		structSlot.item = item.itemStruct;

		// The item leaves the inventory before the old socket item goes back into it, so both
		// moves go through the inventory in that order.
		GetComponent<ClientPlayer>().Inventory.RemoveItem(structSlot);

		RemoveItemSocket(ArraySocketItensBar[idslot]);

		ScItem itemSocket = Instantiate(item, ArraySocketItensBar[idslot].transform);

		switch (item.itemStruct.Type)
		{
			case ETypeItem.BAG:
				//definindo socket bag na referencia 
				this.Bag = itemSocket;
				break;
			case ETypeItem.WEAPON:
				//definindo weapon primary na referencia 
				if (idslot == 1)
				{
					this.WeaponPrimary = itemSocket.GetComponent<ScWeapons>();
				}
				//definindo weapon secundary na referencia 
				if (idslot == 2)
				{
					this.WeaponSecundary = itemSocket.GetComponent<ScWeapons>();
				}
				break;
			case ETypeItem.EQUIPPABLE:
				if (idslot == 3)
				{
					this.Capacete = itemSocket;
				}
				if (idslot == 4)
				{
					this.Colete = itemSocket;
				}
				break;
			case ETypeItem.CONSUMABLE:
				// Utility sockets are 5 to 9, so the array index is idslot - 5.
				ItemsUtilitarios[idslot - 5] = itemSocket;
				break;
			case ETypeItem.OTHER:
				//nada a ser feito
				break;
		}

		Sc_Ui_Inventory uiInventory = FindObjectOfType<Sc_Ui_Inventory>();

		ScUiFastBar FastBar = FindObjectOfType<ScUiFastBar>();
		// The fast bar refreshes 0.2 s later through the connection timer, after this frame's
		// instantiation.
		ConnectionManager.Instance.Timer.Add(() => FastBar.UpdateBars(), 0.2f);

		uiInventory.UpdateSlots();
	}

	//Cuida do movimento do player(Usa o CharacterControll e seus metodos ja integrado no unity)
	public void Move()
	{
		Vector3 direction = Inputs.Vertical * transform.forward + Inputs.Horizontal * transform.right;
		// Scaled by deltaTime so speed is per second; e.g. speed 5 at 0.02 s moves 0.1 units.
		direction *= walkSpeed * Time.deltaTime; // Movimentação depende da FPS

		Vector3 motion = new Vector3(direction.x, 0, direction.z);
		// Vertical motion comes only from the gravity vector, which keeps its value between calls.
		motion += this.gravity * Time.deltaTime;

		transform.rotation = Quaternion.Euler(0, Inputs.MouseXY.x, 0);

		if (CharacterController.isGrounded)
		{
			// Landing ends the fall: the next step starts from one step's pull.
			gravity = new Vector3(0, -gravityConstant, 0);
			if (Input.GetKey(KeyCode.Space) && StatusPlayer.GetStamina() > 8)
			{
				gravity = new Vector3(0, jumpStrength, 0);
			}

			// Speed is chosen only on the ground, so a jump keeps the speed it started with;
			// stamina under 2 forces walking.
			walkSpeed = Inputs.IsRun ? 5 : 2;
			if (StatusPlayer.GetStamina() < 2)
			{
				walkSpeed = 2;
			}
		}
		else
		{
			// Subtracted per call, not per second, so fall speed depends on how often Move runs.
			gravity -= new Vector3(0, gravityConstant, 0);
		}

		CharacterController.Move(motion);
	}

	//Atualiza dados do player com os dados do package server
	internal void SetCurrentPlayerData(PlayerData playerStateData)
	{
		//update das stats do player
		StatusPlayer.SetHealth(playerStateData.Health);
		StatusPlayer.SetStamina(playerStateData.Stamina);
		StatusPlayer.SetHydration(playerStateData.Hydration);
		StatusPlayer.SetNutrition(playerStateData.Nutrition);

		//update das weapons
		this.SetWeaponData(playerStateData.WeaponPrimary.IdPrefabItem, 1, this.WeaponPrimary);
		this.SetWeaponData(playerStateData.WeaponSecundary.IdPrefabItem, 2, this.WeaponSecundary);
		//update do colete e capacete
		this.SetWeaponData(playerStateData.Colete.IdPrefabItem, 4, this.Colete);
		this.SetWeaponData(playerStateData.Capacete.IdPrefabItem, 3, this.Capacete);
		//update os itens uso
		for (int i = 0; i < 5; i++)
		{
			// Utility items use sockets 5 to 9, one past their array index plus four.
			this.SetWeaponData(playerStateData.ItemsUtilitarios[i].IdPrefabItem, i + 5, this.ItemsUtilitarios[i]);
		}

		//update do movimento e rotação
		this.transform.position = playerStateData.position;
		this.transform.rotation = Quaternion.Euler(playerStateData.rotation);
		this.transform.forward = playerStateData.forward;
		this.transform.right = playerStateData.right;
	}

	private void SetWeaponData(int iditem, int idsocket, ScItem weapon)
	{
		// -1 marks an empty slot, matching what GetData sends.
		if (iditem == -1)
		{
			return;
		}
		//verifica se a arma não é nula e se já é a mesma
		if (weapon != null && weapon.itemStruct.ID == iditem)
		{
			return;
		}

		GameManager manager = FindObjectOfType<GameManager>();
		ScItem prefab = null;
		for (int i = 0; i < manager.ListPrefabWeapons.Length; i++)
		{
			if (manager.ListPrefabWeapons[i].itemStruct.ID == iditem)
			{
				prefab = manager.ListPrefabWeapons[i];
				break;
			}
		}

		if (prefab != null)
		{
			this.InstantiateInSocketBar(idsocket, prefab);
		}
	}

	//Retorna a referencia do ITEM buscado, de acordo com o index
	//1 == WeaponPrimary
	//2 == WeaponSecundary
	internal ScStructItem GetStructItem(int index)
	{
		//Verifica se a referencia de Weapons estão ativa, caso sim retorne-as!
		if (index == 1 && this.WeaponPrimary != null)
		{
			return WeaponPrimary.itemStruct;
		}
		if (index == 2 && this.WeaponSecundary != null)
		{
			return WeaponSecundary.itemStruct;
		}

		//Caso elas sejam nulas adquira-as do socker do inventory bar
		if (this.ArraySocketItensBar[index].childCount > 0)
		{
			return this.ArraySocketItensBar[index].GetChild(0).GetComponent<ScItem>().itemStruct;
		}
		return null;
	}

	//Funcão de disparar, caso exista arma equipada
	public void Shoot()
	{
		if (WeaponEquiped == null)
		{
			return;
		}
		WeaponEquiped.Fire();
	}

	//Instancia a arma no socket definido e seta a referencia como arma equipada do personagem
	public void EquipWeapon(ScWeapons weapon)
	{
		if (weapon != null)
		{
			weapon.transform.SetParent(SocketWeapon, false);
		}
		WeaponEquiped = weapon;
	}

	//Troca de referencia do arma primaria pela arma secundary e vice-versa
	public void SwitchWeapons()
	{
		// When nothing is equipped and Primary is null too, this branch runs and equips the
		// secondary.
		if (this.WeaponEquiped == this.WeaponPrimary)
		{
			if (this.WeaponEquiped != null)
			{
				// The old weapon goes back to its own bar socket before the other is parented to
				// the hand socket.
				WeaponEquiped.transform.SetParent(ArraySocketItensBar[1], false);
			}
			EquipWeapon(WeaponSecundary);
		}
		else
		{
			if (this.WeaponEquiped != null)
			{
				WeaponEquiped.transform.SetParent(ArraySocketItensBar[2], false);
			}
			EquipWeapon(WeaponPrimary);
		}
	}

	//Funçõa que cuida das Animations do player
	public void AnimationCharacter()
	{

		// Once dead, Desativado stops Update, so this trigger fires only once until something
		// clears the flag.
		if (Inputs.IsDead)
		{
			Anim.SetTrigger("IsDead");

			//DESATIVA A ANIMAÇÂO PARA RESETAR
			Desativado = true;
		}

		//LERP TIMER
		if (Inputs.IsAiming)
		{
			if (this.timeLerpAiming < 1)
			{
				// Adds 0.2 plus deltaTime per frame, so the aiming layer reaches full weight in
				// about five frames and may go past 1.
				this.timeLerpAiming += 0.2f + Time.deltaTime;
			}
		}
		else
		{
			if (this.timeLerpAiming > 0)
			{
				this.timeLerpAiming -= 0.5f + Time.deltaTime;
			}
		}

		// ANIMATOR
		Anim.SetFloat("Horizontal", Inputs.Horizontal);
		Anim.SetFloat("Vertical", Inputs.Vertical);
		Anim.SetBool("IsRun", Inputs.IsRun);
		Anim.SetBool("IsGround", CharacterController.isGrounded);
		Anim.SetBool("IsAiming", Inputs.IsAiming);
		Anim.SetBool("IsCrouching", Inputs.IsCrouching);
		Anim.SetFloat("AnguloCintura", Inputs.AnguloAim);
		// Layers
		Anim.SetLayerWeight(1, Mathf.Lerp(0, 1, this.timeLerpAiming));
		Anim.SetLayerWeight(2, Inputs.IsAiming ? 1 : 0);
	}

	//Seta a cor do objeto recebido
	internal void SetColor(Color32 color)
	{
		// Renderer.material makes a per-object material copy, so only this character changes
		// colour.
		this.GetComponentInChildren<Renderer>().material.color = color;
	}

	//Func que instancia a camera de morte dentro do character
	public void InstantiateCameraIsDead()
	{
		Instantiate(PrefabCameraDead, this.transform.position, this.transform.rotation, this.transform);
	}

	//Retorna os dados do player
	public PlayerData GetData()
	{
		var state = new PlayerData();

		state.Health = StatusPlayer.GetHealth();
		state.Stamina = StatusPlayer.GetStamina();
		state.Hydration = StatusPlayer.GetHydration();
		state.Nutrition = StatusPlayer.GetNutrition();

		state.WeaponEquiped = WeaponEquiped != null ? WeaponEquiped.GetItemData() : new ItemData(-1);
		state.WeaponPrimary = WeaponPrimary != null ? WeaponPrimary.GetItemData() : new ItemData(-1);
		state.WeaponSecundary = WeaponSecundary != null ? WeaponSecundary.GetItemData() : new ItemData(-1);
		state.Colete = Colete != null ? Colete.GetItemData() : new ItemData(-1);
		state.Capacete = Capacete != null ? Capacete.GetItemData() : new ItemData(-1);

		state.ItemsUtilitarios = new ItemData[5];
		for (int i = 0; i < 5; i++)
		{
			state.ItemsUtilitarios[i] = this.ItemsUtilitarios[i] != null ? this.ItemsUtilitarios[i].GetItemData() : new ItemData(-1);
		}

		state.position = transform.position;
		state.rotation = transform.rotation.eulerAngles;
		state.forward = transform.forward;
		state.right = transform.right;

		return state;
	}

	//Seta inputs do cliente na variavel do character
	public void SetInputs(InputData input)
	{
		this.Inputs = input;
	}

	//retorna o inputs do cliente
	public InputData GetInputs()
	{
		return this.Inputs;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.color = Color.green;
	}
}
