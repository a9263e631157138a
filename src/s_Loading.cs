// переход между сценами загрузки игры
public static class s_Loading
{
	public static void ChangeScene(string iScene)
	{
		s_Fade.ChangeScene(iScene, s_Const.fadeMiddle, true);
	}
}
