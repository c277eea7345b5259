/*
 * Drives a login screen with three panels that replace one another (login, register, forgot
 * password) plus buttons for third-party sign-in. Each submit handler shows a spinner and passes
 * the entered text to the PlayerAccount singleton, along with a result callback and an error
 * callback. The callbacks hide the spinner and then return to the login panel, pop the menu, or
 * write the error into every status label. OnCancel is the shared way back: from either sub-panel
 * it returns to login, and from the login panel it leaves the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using Rewired;

public class MenuLoginZendator : Menu
{
    public Text labelUserName;

    public RectTransform panelRegister;
    public RectTransform panelLogin;
    public RectTransform panelForgotPassword;

    public InputField inputLoginUserName;
    public InputField inputLoginPassword;
    public InputField inputRegisterUserName;
    public InputField inputRegisterPassword;
    public InputField inputRegisterEMail;
    public InputField inputForgotPasswordEMail;

    public Text labelStatusLogin;
    public Text labelStatusRegister;
    public Text labelStatusForgotPassword;

    /// <summary>
    /// Containers for the third-party sign-in buttons; ShowLogin decides which of them are visible.
    /// </summary>
    public RectTransform panelLoginFacebook;
    public RectTransform panelLoginGooglePlay;
    public RectTransform panelLoginGameCenter;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        ShowLogin();
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.BackMenu();
    }

    /// <summary>
    /// Hides the other two panels and shows the login panel. The Google Play panel is hidden and
    /// then shown again, so it ends up visible. The Game Center panel stays hidden, and the
    /// Facebook panel follows the build's isFacebookSDKSupported flag.
    /// </summary>
    public void ShowLogin()
    {
        panelRegister.gameObject.SetActive(false);
        panelForgotPassword.gameObject.SetActive(false);
        panelLogin.gameObject.SetActive(true);
        panelLoginGooglePlay.gameObject.SetActive(false);
        panelLoginGameCenter.gameObject.SetActive(false);

        panelLoginGooglePlay.gameObject.SetActive(true);
        panelLoginFacebook.gameObject.SetActive(GameEngine.buildConfiguration.isFacebookSDKSupported);
        labelStatusLogin.text = string.Empty;
    }

    /// <summary>
    /// Clearing this label removes any message OnLoginError wrote there, because that handler fills
    /// every status label at once.
    /// </summary>
    public void ShowRegister()
    {
        panelLogin.gameObject.SetActive(false);
        panelForgotPassword.gameObject.SetActive(false);
        panelRegister.gameObject.SetActive(true);
        labelStatusRegister.text = string.Empty;
    }

    public void ShowForgotPassword()
    {
        panelLogin.gameObject.SetActive(false);
        panelForgotPassword.gameObject.SetActive(true);
        panelRegister.gameObject.SetActive(false);
        labelStatusForgotPassword.text = string.Empty;
    }

    public void OnLinkZendatorID()
    {
    }

    public void OnShowRegisterPanel()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowRegister();
    }

    public void OnShowLoginPanel()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowLogin();
    }

    public void OnShowForgotPasswordPaneFl()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowForgotPassword();
    }

    /// <summary>
    /// The spinner shown here is hidden by whichever callback PlayerAccount invokes, OnLoginResult
    /// or OnLoginError.
    /// </summary>
    public void OnLogin()
    {
        ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.LoginWithZendatorID(inputLoginUserName.text, inputLoginPassword.text, OnLoginResult, OnLoginError);
    }

    /// <summary>
    /// A failed registration also goes to OnLoginError, so its message appears in all three labels,
    /// including the visible register label.
    /// </summary>
    public void OnRegister()
    {
        ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.AddZendatorID(inputRegisterUserName.text, inputRegisterPassword.text, inputRegisterEMail.text,
            OnAddZendatorIDResult, OnLoginError);
    }

    public void OnSend()
    {
        GameEngineSingleton<PlayerAccount>.Instance.SendRecoveryMail(inputForgotPasswordEMail.text,
            OnSendRecoveryMailResult, OnLoginError);
    }

    /// <summary>
    /// OnSendRecoveryMailResult also schedules this method with a delay. CancelInvoke drops any
    /// such pending call, so a manual cancel is not followed by a second, delayed one.
    /// </summary>
    public void OnCancel()
    {
        CancelInvoke("OnCancel");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        if (panelForgotPassword.gameObject.activeSelf)
        {
            ShowLogin();
        }
        else if (panelRegister.gameObject.activeSelf)
        {
            ShowLogin();
        }
        else
        {
            menuManager.PopMenu();
        }
    }

    /// <summary>
    /// If the register panel is still active, OnCancel only switches back to login, and the PopMenu
    /// that follows then leaves the menu.
    /// </summary>
    public void OnAddZendatorIDResult(GameEnginePlayerAccountAddZendatorIDResult result)
    {
        HideSpinner();
        OnCancel();
        menuManager.PopMenu();
    }

    /// <summary>
    /// On success OnCancel runs: if a sub-panel is active it only returns to login, and if only the
    /// login panel is active it pops this menu.
    /// </summary>
    public void OnLoginResult(GameEnginePlayerAccountLoginResult result)
    {
        HideSpinner();
        OnCancel();
    }

    /// <summary>
    /// The one-second Invoke delay keeps the confirmation visible before OnCancel switches to the
    /// login panel. ShowLogin clears the login label but not this one.
    /// </summary>
    public void OnSendRecoveryMailResult(GameEnginePlayerAccountSendRecoveryMailResult result)
    {
        HideSpinner();
        Invoke("OnCancel", 1.0f);
        labelStatusForgotPassword.text = "恢复邮件发送";
    }

    /// <summary>
    /// This handler does not know which panel is visible, so the message goes into every status
    /// label; each Show method clears its own label when its panel opens.
    /// </summary>
    public void OnLoginError(GameEnginePlayerAccountError error)
    {
        HideSpinner();
        labelStatusLogin.text = error.errorMessage;
        labelStatusRegister.text = error.errorMessage;
        labelStatusForgotPassword.text = error.errorMessage;
    }

    public void OnLoginFacebook()
    {
        ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.LoginWithFacebook(OnLoginResult, OnLoginError);
    }

    /// <summary>
    /// Google Play login starts only after GameEngineGameCenter reports an authenticated user. If
    /// there is none, Authenticate runs first and the login starts from its success callback. An
    /// authentication failure string is wrapped in a new GameEnginePlayerAccountError, so it takes
    /// the same OnLoginError path as account errors.
    /// </summary>
    public void OnLoginGooglePlay()
    {
        ShowSpinner();
        
        if (!GameEngineSingleton<GameEngineGameCenter>.Instance.IsAuthenticated())
        {
            GameEngineSingleton<GameEngineGameCenter>.Instance.Authenticate(() =>
                {
                    GameEngineSingleton<PlayerAccount>.Instance.LoginWithGooglePlay(OnLoginResult, OnLoginError);
                }, (string error) =>
                {
                    GameEnginePlayerAccountError e = new GameEnginePlayerAccountError();
                    e.errorMessage = error;
                    OnLoginError(e);
                });
        }
        else
        {
            GameEngineSingleton<PlayerAccount>.Instance.LoginWithGooglePlay(OnLoginResult, OnLoginError);
        }
    }

    public void OnLoginGameCenter()
    {
    }
}
