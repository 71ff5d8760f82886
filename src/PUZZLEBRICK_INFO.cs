/// <summary>
/// Holds a brick shape and brick type with a count that steps up or down by one.
/// </summary>
public struct PUZZLEBRICK_INFO
{
			public int shape;
			public S_Brick.BrickType type;
			public int quantity;
			
			public PUZZLEBRICK_INFO(int _shape, S_Brick.BrickType _type, int _quantity)
			{
					shape = _shape;
					type = _type;
					quantity = _quantity;
			}
			
			public void IncreaseQuantity()
			{
					quantity++;
			}
			
			public void DecreaseQuantity()
			{
					quantity--;
			}
	
}
