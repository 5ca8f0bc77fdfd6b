/*
 * Handles NGUI selection of either bet input and tells the two apart by GameObject name. The other
 * input is set to 0, and a lone 0 in the chosen input is cleared so typing starts empty. The side
 * is stored on the board controller before TaiXiuManager reacts.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    public UIInput inputBetTai;

    public UIInput inputBetXiu;

    public TaiXiuBoardController TaiXiuBoardController;
    
    public TaiXiuManager TaiXiuManager;
    
    // Use this for initialization
    void Start()
    {
    }

    void OnSelect()
    {
        if (this.gameObject.name == "ValueBetTai")
        {
            inputBetXiu.value = "0";
            if (inputBetTai.value == "0") {
                inputBetTai.value = string.Empty;
            }
            TaiXiuBoardController.curentBetType = BetType.TAI;
            TaiXiuManager.onChangeInputBet();
        }
        else if (this.gameObject.name == "ValueBetXiu")
        {
            inputBetTai.value = "0";
            if (inputBetXiu.value == "0") {
                inputBetXiu.value = string.Empty;
            }
            TaiXiuBoardController.curentBetType = BetType.XIU;
            TaiXiuManager.onChangeInputBet();
        }
    }
}
