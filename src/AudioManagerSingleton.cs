/*
 * Plays looping background music and one-shot sound effects through one persistent object that
 * holds two AudioSources. Clips are loaded by name from Resources into a static dictionary, first
 * the core clip names and then the game's own list. Callers reach everything through Instance,
 * which builds the object on first use. Awake then wires the two sources and loads the clips
 * before any play call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManagerSingleton : MonoBehaviour
{
    public static string AUDIO_CLIP_BACKGROUND_IN_GAME = "background_in_game";
    public static string AUDIO_CLIP_BACKGROUND_IN_MENUS = "background_menus";
    public static string AUDIO_CLIP_UPGRADE_UNLOCK = "upgrade_unlock";
    public static string AUDIO_CLIP_BUTTON_CLICK = "button_click";
    public static string AUDIO_CLIP_GAME_OVER = "game_over";

    /// <summary>
    /// Core clip names, each appended to the core audio path when loading.
    /// </summary>
    private static string[] AUDIO_CLIPS = { AUDIO_CLIP_BACKGROUND_IN_GAME, AUDIO_CLIP_BACKGROUND_IN_MENUS, AUDIO_CLIP_UPGRADE_UNLOCK, AUDIO_CLIP_BUTTON_CLICK, AUDIO_CLIP_GAME_OVER };

    // Dictionary con AudioClips para emitir los distintos sonidos
    private static Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    // AudioSource para música de fondo
    private AudioSource audioSourceBackgroundMusic;
    // AudioSource para efectos de sonido
    private AudioSource audioSourceSoundEffects;
    // El último clip reproducido
    private AudioClip lastPlayedBackgroundAudioClip;

    // Esto define la instancia de este singleton
    private static AudioManagerSingleton instance;
    // Esta propiedad se usa para conseguir una instancia de este singleton
    public static AudioManagerSingleton Instance
    {
        get
        {
            // Si la instancia no esta creada se crea
            return instance ?? (instance = new GameObject("AudioManagerSingleton").AddComponent<AudioSource>().gameObject
                   .AddComponent<AudioSource>().gameObject
                   .AddComponent<AudioManagerSingleton>());
        }
    }
    
    void Awake()
    {
        // Si ya existe otro AudioManagerSingleton instanciado se destruye
        // y se recupera con el Instance de arriba
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            instance = Instance;
        }
        // Se asigna la instancia
        else
        {
            instance = this;
        }

        // No destruir, solo a un nivel superior
        DontDestroyOnLoad(gameObject);

        // Obtener los componentes AudioSource necesarios para reproducir música y efectos
        var audioSources = gameObject.GetComponents<AudioSource>();
        // Index 0 is music and index 1 is effects, matching the Instance getter. With fewer than
        // two sources both stay null, and the volume and effect methods below need them.
        if (audioSources != null && audioSources.Length > 1)
        {
            audioSourceBackgroundMusic = audioSources[0];
            audioSourceSoundEffects = audioSources[1];
        }

        // Initialize AudioClips
        initAudioClips();
    }

    public void setAudioSourcePosition(Vector3 pos)
    {
        gameObject.transform.position = pos;
    }

    private void initAudioClips()
    {
        try
        {
            // The dictionary is static, so a new instance clears it and reloads all clips.
            audioClips.Clear();

            initAudioClipsAtPath(CoreConstants.GAME_CONFIG_AUDIO_PATH, AUDIO_CLIPS);
            // Game-specific clips load second, so a name in both lists ends up mapped to the
            // game-specific clip.
            initAudioClipsAtPath(GameConfigConstants.GAME_ONLY_AUDIO_PATH, GameConfigConstants.GAME_ONLY_AUDIO_CLIPS_EXTENSION);
        }
        catch (System.Exception ex)
        {
            // A failure is logged and the clips loaded before it stay usable.
            Utils.logError(ex);
        }
    }

    private void initAudioClipsAtPath(string path, string[] clipNames)
    {
        foreach (string clipName in clipNames)
        {
            // A missing resource yields null and is stored as null; the play methods skip null
            // entries.
            AudioClip audioClip = Resources.Load(path + clipName) as AudioClip;
            audioClips[clipName] = audioClip;
        }
    }

    // Reproduce el sonido de fondo durante el juego
    public void playSoundBackgroundInGame()
    {
        // El sonido se reproduce si existe AudioSource y AudioClip
        if (audioClips.ContainsKey(AUDIO_CLIP_BACKGROUND_IN_GAME) && audioClips[AUDIO_CLIP_BACKGROUND_IN_GAME] != null)
        {
            playBackgroundSound(audioClips[AUDIO_CLIP_BACKGROUND_IN_GAME]);
        }
    }

    // Reproduce el sonido de fondo en los menús
    public void playSoundBackgroundInMenus()
    {
        // El sonido se reproduce si existe AudioSource y AudioClip
        if (audioClips.ContainsKey(AUDIO_CLIP_BACKGROUND_IN_MENUS) && audioClips[AUDIO_CLIP_BACKGROUND_IN_MENUS] != null)
        {
            playBackgroundSound(audioClips[AUDIO_CLIP_BACKGROUND_IN_MENUS]);
        }
    }

    private void playBackgroundSound(AudioClip audioClip)
    {
        // El sonido se reproduce si existe AudioSource y AudioClip y el ultimo clip reproducio
        // con este metodo no es el mismo que se pasa como parámetro
        if (audioSourceBackgroundMusic != null && audioClip != null && lastPlayedBackgroundAudioClip != audioClip)
        {
            // Asking again for the clip that was last started does nothing, so switching between
            // menu scenes keeps the music going without restarting it.
            if (audioSourceBackgroundMusic.isPlaying)
            {
                audioSourceBackgroundMusic.Stop();
            }
            // Establece el AudioClip al AudioSource
            audioSourceBackgroundMusic.clip = audioClip;
            // La música es cíclica
            audioSourceBackgroundMusic.loop = true;
            audioSourceBackgroundMusic.Play();
            // Recorded only after Play, so a call rejected by the check above leaves it unchanged.
            lastPlayedBackgroundAudioClip = audioClip;
        }
    }

    // Reproduce un efecto de sonido según el id del AudioClip (Diccionario: AudioClip)
    public void playSoundEffect(string id)
    {
        // El sonido se reproduce si existe AudioSource y AudioClip
        if (audioClips.ContainsKey(id) && audioClips[id] != null)
        {
            // PlayOneShot lets several effects overlap on the same source without replacing its
            // clip.
            audioSourceSoundEffects.PlayOneShot(audioClips[id]);
        }
    }

    public void playSoundButtonClick()
    {
        playSoundEffect(AUDIO_CLIP_BUTTON_CLICK);
    }

    public void playSoundGameOver()
    {
        playSoundEffect(AUDIO_CLIP_GAME_OVER);
    }

    public void playSoundUpgradeUnlock()
    {
        playSoundEffect(AUDIO_CLIP_UPGRADE_UNLOCK);
    }

    public void setBackgroundMusicVolume(float currentValue)
    {
        // AudioSource volume runs from 0 to 1; both setters rely on Awake having found the
        // sources.
        audioSourceBackgroundMusic.volume = currentValue;
    }

    public void setSoundEffectsVolume(float currentValue)
    {
        audioSourceSoundEffects.volume = currentValue;
    }

    public void stopCurrentSoundEffect()
    {
        audioSourceSoundEffects.Stop();
    }

}
