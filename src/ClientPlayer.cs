/*
 * Links a networked player object to its Character. The owned player, chosen in Initialize by
 * matching the connection's PlayerId, reads input each physics step, moves, and sends input,
 * player and inventory data to the server; other players take server snapshots instead. A check
 * every five seconds leaves for the main scene on disconnect.
 */
using UnityEngine;

internal struct ReconciliationInfo
{
	public PlayerData Data;
	public InputData Input;

	public ReconciliationInfo(PlayerData data, InputData input)
	{
		Data = data;
		Input = input;
	}
}

public class ClientPlayer : MonoBehaviour
{
	private HideTiles hideTiles; //para visualizar as paredes de tiles

	public Vector3 Rotation;

	[SerializeField] public ushort id;
	[SerializeField] private string playerName;
	[SerializeField] private bool isOwn;

	[Header("Settings")]
	[SerializeField] private float sensitivityX;
	[SerializeField] private float sensitivityY;

	public Character character;
	public ScSpringArm springArm;

	[Header("Prefabs")]
	[SerializeField] private GameObject shotPrefab;


	private ScInventoryComponent PInventory;

	private InputData inputData; //Inputs do personagem do jogador

	private void Awake()
	{
		hideTiles = GetComponent<HideTiles>();

		//Character Components
		character = this.GetComponent<Character>();

		//Camera element
		springArm = GetComponentInChildren<ScSpringArm>();

		//verifica se existe conexão com servidor
		InvokeRepeating("ServerConnected", 5f, 5f);

		hideTiles.StartHide();
	}

	//Verifica e Modifica addr to Disconnect
	public void ServerConnected()
	{
		//Envia para server debug notification connection
		ConnectionManager.Instance.Connected();

		if (ConnectionManager.Instance.stateServer == StateServer.DISCONNECTED)
		{
			ConnectionManager.Instance.PlayerId = 65000;
			ConnectionManager.Instance.Client.Disconnect();
			UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		}
	}

	public void Initialize(ushort id, string playerName)
	{
		this.id = id;
		this.playerName = playerName;

		if (ConnectionManager.Instance.PlayerId == id)
		{
			isOwn = true;
			springArm.ActiveCam();
		}
	}

	//cuida dos inputs dos players
	private void FixedUpdate()
	{
		if (isOwn && character.Desativado == false)
		{

			Rotation.x += Input.GetAxis("Mouse X") * sensitivityX;
			Rotation.y += Input.GetAxis("Mouse Y") * sensitivityY;

			springArm.Rotation(ref Rotation);

			inputData.Id = id;
			inputData.Horizontal = Input.GetAxis("Horizontal");
			inputData.Vertical = Input.GetAxis("Vertical");
			inputData.IsInventory = Input.GetKeyDown(KeyCode.I);
			inputData.IsSwitch = Input.GetKeyDown(KeyCode.F);
			inputData.IsInteract = Input.GetKeyDown(KeyCode.E);
			inputData.IsFire = Input.GetMouseButtonDown(0);
			inputData.IsAiming = Input.GetMouseButton(1);
			inputData.IsJump = Input.GetKeyDown(KeyCode.Space);
			inputData.IsRun = Input.GetKey(KeyCode.LeftShift);
			inputData.IsCrouching = Input.GetKey(KeyCode.LeftControl);
			inputData.IsGround = character.IsGround();
			inputData.MouseXY = ScPlayerController.IsActiveUI ? new Vector3(0, 0, 0) : Rotation;
			inputData.AnguloAim = Rotation.y;

			// Move reads the Inputs set on the Character through SetInputs, which GameManager
			// fills from server packages, not the inputData built above.
			character.Move();

			//envia o pacote para server
			ConnectionManager.Instance.Submit.inputData = inputData;
			ConnectionManager.Instance.Submit.playerData = character.GetData();
			ConnectionManager.Instance.Submit.inventoryData = this.Inventory.GetData();
			// The three Submit fields must be set before SendPackageClient is called.
			ConnectionManager.Instance.Submit.SendPackageClient();

			//faz o refresh do tiles baseado na distancia da camera
			hideTiles.DeactivateDistantTiles();

			//Inputs client-server
			if (inputData.IsInteract)
			{
				ScCamera camera = springArm.GetCamera();

				if (camera.ObjectRaycastHit == null)
				{
					// This return leaves FixedUpdate, so the inventory, switch and fire checks
					// below are skipped for that step.
					return;
				}

				var obj = camera.ObjectRaycastHit.GetComponent<IInterface_Interact>();

				if (obj != null)
				{
					obj.OnInteract(this);
				}
			}
		}

		// inputData is only filled for the owned player, so for other players these flags keep
		// their default false.
		if (inputData.IsInventory) //Abri e fecha o inventory sem os outros inputs sejam efetuados
		{
			Inventory.ToogleInventory();
		}

		if (inputData.IsSwitch)
		{
			this.character.SwitchWeapons();
		}

		if (inputData.IsFire)
		{
			this.character.Shoot();
		}
	}

	private void Update()
	{
	}

	public void OnServerDataUpdate(PlayerData playerStateData)
	{
		// The owned player keeps the position its own Move produced and ignores its server
		// snapshot.
		if (isOwn)
		{
			return;
		}

		this.character.SetCurrentPlayerData(playerStateData);

		if (this.character.GetInputs().IsSwitch)
		{
			this.character.SwitchWeapons();
		}
	}

	private float ClampAngle(float angle, float min, float max)
	{
		// Wraps by one turn only past ±360, then clamps; for example 370 becomes 10 before
		// clamping to min and max.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}


	public ScInventoryComponent Inventory {
		get
		{
			// Looks the component up on first access and caches it.
			if (PInventory == null)
			{
				PInventory = GetComponent<ScInventoryComponent>();
			}
			return PInventory;
		}
	}
}
