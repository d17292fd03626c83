/// <summary>
/// The coin balance, kept in the saved data.
/// </summary>
public class CurrencyController {
  private const string BALANCE_KEY = "coin_balance";

  public static int GetBalance () {
    return CPlayerPrefs.GetInt (BALANCE_KEY, 0);
  }

  public static void CreditBalance (int value) {
    CPlayerPrefs.SetInt (BALANCE_KEY, GetBalance () + value);
  }

  public static void DebitBalance (int value) {
    CPlayerPrefs.SetInt (BALANCE_KEY, GetBalance () - value);
  }
}
