// Stand-ins for the scripts of Vidazor and of the Reamaze help desk (an outside service, not had here).
window.vidazor = {
    play: video => video.play().catch(() => { })
};

window.Reamaze = {
    // Fills each help-desk embed with a note, as the real widget fills it with the help desk.
    reload: () => document.querySelectorAll("[data-reamaze-embed]").forEach(embed =>
        embed.textContent = `Help desk stand-in: ${embed.dataset.reamazeEmbed}`)
};
