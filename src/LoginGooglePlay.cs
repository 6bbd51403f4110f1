/*
 * Turns Social.localUser.Authenticate into a coroutine. Login starts the authentication, then
 * yields each frame until the handler callback or a thrown exception sets workfinish;
 * LoginSucceeded then holds the result. The wait has no timeout, so Login does not finish until
 * one of those happens.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoginGooglePlay : WELRIRIO.SingleTone<LoginGooglePlay>
{
    bool workfinish = false;
    public bool LoginSucceeded = false;

    void login()
    {
        try
        {
            workfinish = false;
            LoginSucceeded = false;
            // If Authenticate throws, handler is never called, so Login ends with LoginSucceeded
            // still false.
            Social.localUser.Authenticate(handler);
        }
        catch (Exception)
        {
            workfinish = true;
        }
    }

    void handler(bool result)
    {
        LoginSucceeded = result;
        workfinish = true;
    }

    void AuthenticateHandler(bool result, string errorMessage)
    {
        LoginSucceeded = result;

        if (result)
        {
            Debug.Log("TelviNo Login Success");
        }
        else
        {
            Debug.Log("TelviNo Login Failed");
        }

        workfinish = true;
    }

    public IEnumerator Login()
    {
        login();
        while (!workfinish)
            yield return null;
    }
}
