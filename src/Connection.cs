using Vectrosity;

/// <summary>
/// A line drawn on the field from one item to another.
/// </summary>
public class Connection {

	private VectorLine line;

	public Connection(IPurchasable from, IPurchasable to, VectorLine line) {
	
		this.line = line;
	}

	/// <summary>
	/// Removes the line from the field.
	/// </summary>
	public void Destroy() {
	
		VectorLine.Destroy (ref line);
	}
}
