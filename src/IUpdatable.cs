/// <summary>
/// Declares a single Update method that receives the elapsed time as a float.
/// </summary>
public interface IUpdatable {
    void Update(float deltaTime);
}
