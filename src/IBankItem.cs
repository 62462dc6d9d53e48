/// <summary>
/// A row of the coin store's list (a StoreItem or a BankItem), which StorePopupHandler asks to
/// update itself before it stacks the rows that stay shown.
/// </summary>
public interface IBankItem
{
    void UpdateItem();
}
