public class Enemy
{
	public EnemyData data;
}
