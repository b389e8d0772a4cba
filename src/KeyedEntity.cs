/*
 * Extends PaymentRecord with an integer key that SQLite treats as an auto-incrementing primary
 * key.
 */
using SQLite;

public sealed class KeyedEntity : PaymentRecord
{
	int _id;
	[PrimaryKey, AutoIncrement]
	public int Id { get => _id; set => _id = value; }
}
