/// <summary>
/// Common type of the data a field object carries: packets, routers, software and computers.
/// </summary>
public interface IModelable {
}
