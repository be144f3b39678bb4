/*
 * A selectable unit from the server; ToString gives "Sales (S1)" for Name Sales and UnitCode S1.
 */
namespace CalbeFen
{
  public class Unit
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string UnitCode { get; set; }
    public int UnitId { get; set; }
    public bool EmptyPassword { get; set; }

    public override string ToString()
    {
      return $"{this.Name} ({this.UnitCode})";
    }
  }
}
