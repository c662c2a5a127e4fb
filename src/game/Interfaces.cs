namespace game
{
	public interface IClientPlace
	{
		void AssignClient(Client client, int index);
		void ArrivalClient(Client client);
	}

	public interface IWorkerInteraction
	{
		void AssignWorker(Worker worker);
		void ArrivedWorker(Worker worker);
	}

	/// <summary>CLICK stands for the clicked place's own worker type.</summary>
	public enum WorkerType
	{
		WAITER,
		CLICK,
		BROTHER
	}
}
