public class ScPlayerController
{
	//true enquanto a tela de inventario esta aberta
	public static bool IsActiveUI;
}
