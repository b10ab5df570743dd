// The staff dashboard that InternalUser draws: four bar charts on its canvases, from the counts
// that /api/notification/dashboard gives for the chosen days and organization (-1 for all).
(function () {
    const colors = ['#44459a', '#a7ba27', '#6264ff', '#e07b39'];
    // Labels in the interface language, which UiCultureInfoService keeps in local storage.
    const labels = {
        en: { channels: ['Email', 'Text', 'Call'], sent: d => `Notifications sent (last ${d} days)`, delivered: 'Messages delivered', failed: 'Messages failed', languages: 'Subscribers by language' },
        es: { channels: ['Correo', 'Texto', 'Llamada'], sent: d => `Notificaciones enviadas (últimos ${d} días)`, delivered: 'Mensajes entregados', failed: 'Mensajes fallidos', languages: 'Suscriptores por idioma' }
    };
    const channels = ['email', 'text', 'call'];

    function drawBars(canvasId, title, labels, values) {
        const canvas = document.getElementById(canvasId);
        if (!canvas) return;
        const width = canvas.width = canvas.clientWidth || 320;
        const height = canvas.height = 260;
        const base = height - 30, top = 40, slot = (width - 20) / Math.max(labels.length, 1), bar = slot * 0.6;
        const max = Math.max(1, ...values);
        const ctx = canvas.getContext('2d');
        ctx.clearRect(0, 0, width, height);
        ctx.font = '14px Helvetica, sans-serif';
        ctx.textAlign = 'center';
        ctx.fillStyle = '#333';
        ctx.fillText(title, width / 2, 18);
        labels.forEach((label, i) => {
            const x = 10 + slot * i + (slot - bar) / 2, h = (base - top) * values[i] / max;
            ctx.fillStyle = colors[i % colors.length];
            ctx.fillRect(x, base - h, bar, h);
            ctx.fillStyle = '#333';
            ctx.fillText(label, x + bar / 2, base + 18);
            ctx.fillText(String(values[i]), x + bar / 2, base - h - 6);
        });
        canvas.dataset.drawn = 'true';
    }

    async function draw(days, accountOrgId) {
        const response = await fetch(`api/notification/dashboard?forLastDays=${days}&accountOrgId=${accountOrgId}`);
        if (!response.ok) return;
        const counts = await response.json();
        const text = labels[(JSON.parse(localStorage.getItem('culture')) || 'en').slice(0, 2)] || labels.en;
        const byChannel = set => channels.map(c => set[c] || 0);
        drawBars('notificationsChart', text.sent(days), text.channels, byChannel(counts.sent));
        drawBars('messageDeliveryChart', text.delivered, text.channels, byChannel(counts.delivered));
        drawBars('messageFailureChart', text.failed, text.channels, byChannel(counts.failed));
        const languages = Object.keys(counts.languages);
        drawBars('languagePreferenceChart', text.languages, languages, languages.map(l => counts.languages[l]));
    }

    // Called after every render of the page; draws once the canvases are there and not yet drawn.
    window.initializeInternalUserDashboard = (days, accountOrgId) => {
        const canvas = document.getElementById('notificationsChart');
        return canvas && canvas.dataset.drawn !== 'true' ? draw(days, accountOrgId) : null;
    };
    window.reloadInternalUserDashboard = (days, accountOrgId) => draw(days, accountOrgId);
})();
