/*
 * Mutable name and value pair consumed by DbConnectionAdapter.SetParameters. There, an object[]
 * value is treated as multi-value, and a null value becomes DBNull.
 */
namespace GrapeCity.BI.Data.DataProviders { 
public class DbCommandParameter { 
	private string name; private object value; 
	public DbCommandParameter(string name, object value) { 
		Name = name; 
		Value = value; 
	} 
	public string Name { 
		get { 
			return name; 
		} 
		set { 
			name = value; 
		} 
	} 
	public object Value { 
		get { 
			return this.value; 
		} 
		set { 
			this.value = value; 
		} 
	} 
} 

} 
